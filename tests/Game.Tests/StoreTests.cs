/*
 * Drives the main menu, store, chest, ad, conversation and toast screens by tapping objects by
 * name, then checks balances on the live game data and the text of the resulting popups. Every
 * test starts from the main menu with 30 coins and 20 gems, as the unchanged balances after a
 * refused purchase show. Purchases through StandInStore are declined unless NextPurchaseSucceeds
 * is set before the tap. Waits between steps come from running the engine loop for set amounts of
 * time.
 */
using System.Linq;
using Characters;
using Monetization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The store, chests, rewarded ads and dialogs, from the main menu's buttons.</summary>
    public class StoreTests : GameRun
    {
        /// <summary>
        /// Reads the static current game data on every access, so each assert sees balances as they
        /// are after the latest tap.
        /// </summary>
        private static GameData Data { get { return GameData.currentGameData; } }

        /// <summary>
        /// Returns the label of the UI Text on the object found at a slash-separated path.
        /// </summary>
        private static string Text(string path) { return Find(path).GetComponent<Text>().text; }

        /// <summary>
        /// Hides the inherited Tap. Names are tapped in the given order, so a sequence can open a
        /// popup and then press a button inside it; the first name that Host.Player.Tap reports
        /// false for fails the test, with that name as the message.
        /// </summary>
        private static new void Tap(params string[] names)
        {
            foreach (string name in names) Assert.True(Host.Player.Tap(name), name);
        }

        /// <summary>Runs the boot until the main menu shows.</summary>
        private static void Boot()
        {
            WaitForMainMenu();
            Assert.NotNull(Find("MainMenuScreen/contentPanel"));
        }

        private static void OpenStore()
        {
            Boot();
            // Each store test begins with this popup open.
            Tap("storeButton");
        }

        [Fact]
        public void CoinPackIsPaidWithGems()
        {
            OpenStore();
            // All five sections show while no slot pack is owned; the starter kit row is left out
            // of this list.
            Assert.Equal(new[] { "Coins", "Gems", "Chests", "Revivals", "Slots" }, StorePopupSections());
            // The first coin bag adds 100 coins and takes 10 gems: coins go from 30 to 130 and
            // gems from 20 to 10, and the popup's coin label updates to match.
            Tap("SKU_COINS_BAG1");
            Assert.Equal(130, Data.CoinsBalance);
            Assert.Equal(10, Data.GemsBalance);
            Assert.Equal("130", Text("StorePopup/container/coinsText"));
            Assert.Equal("Purchase complete!", Text("NotificationPopup/container/message"));
            Tap("okButton");
            Assert.Null(Find("NotificationPopup/container"));
        }

        [Fact]
        public void TooFewGemsOpensTheGemPacks()
        {
            OpenStore();
            // The third bag costs more than the 20 gems held, so both balances stay as they were
            // and the gem-pack store opens with six entries.
            Tap("SKU_COINS_BAG3");
            Assert.Equal(30, Data.CoinsBalance);
            Assert.Equal(20, Data.GemsBalance);
            Assert.Equal(6, Find("CustomStore/container/contentRec").transform.childCount);
            // Closing the gem packs and then quitting removes both the custom store and the store
            // popup.
            Tap("closeCustomStoreButton", "quitButton");
            Assert.Null(Find("CustomStore"));
            Assert.Null(Find("StorePopup"));
        }

        [Fact]
        public void MoneyPacksAnswerUnpaidUnlessTheStorePays()
        {
            OpenStore();
            // With no success flag set, the gem pack is answered with PaymentDeclined and gems
            // stay at 20.
            Tap("SKU_GEMS_BAG1");
            Assert.Equal(20, Data.GemsBalance);
            Assert.Equal("Purchase failed: PaymentDeclined", Text("NotificationPopup/container/message"));
            Tap("okButton");

            // The flag is set before each tap that should succeed; a successful first gem bag adds
            // 50 gems, from 20 to 70.
            StandInStore.NextPurchaseSucceeds = true;
            Tap("SKU_GEMS_BAG1");
            Assert.Equal(70, Data.GemsBalance);
            Tap("okButton");

            StandInStore.NextPurchaseSucceeds = true;
            // Owning the unlock-all slot pack removes the Slots section from the popup.
            Tap("SKU_SQUAD_SLOT_UNLOCK_ALL");
            Assert.True(Data.DidPurchaseSku(MoneySkus.SKU_SQUAD_SLOT_UNLOCK_ALL));
            Assert.Equal(new[] { "Coins", "Gems", "Chests", "Revivals" }, StorePopupSections());
        }

        [Fact]
        public void StarterKitIsBoughtOnce()
        {
            OpenStore();
            StandInStore.NextPurchaseSucceeds = true;
            // The kit adds 200 coins and 100 gems (30 to 230, 20 to 120) and unlocks the second
            // workbench with a rare character.
            Tap("STARTER_KIT");
            Assert.Equal(230, Data.CoinsBalance);
            Assert.Equal(120, Data.GemsBalance);
            Assert.True(Data.DidPurchaseSku(MoneySkus.STARTER_KIT));
            Assert.True(Data.Workbenches[1].IsUnlocked);
            Assert.Equal(CharacterType.Rare, CharactersDataSet.Instance.GetCharacter(Data.Workbenches[1].CurrentCharacter).characterType);
            // A second tap after closing the success note is refused with the already-owned
            // message.
            Tap("okButton", "STARTER_KIT");
            Assert.Equal("You already have this product.", Text("NotificationPopup/container/message"));
            // Once the kit is owned, reopening the store no longer shows its row.
            Tap("okButton", "quitButton", "storeButton");
            Assert.Null(Find("StarterKit"));
        }

        [Fact]
        public void ChestUnlocksACharacterOfItsRarityAndColour()
        {
            OpenStore();
            int unlocked = Data.GetTotalUnlockedCharacters();
            // Picks the common rarity and the green colour, then opens the confirm dialog for that
            // chest.
            Tap("CommonChest", "GreenChest", "chestItemButton");
            Assert.Equal("Buy a green common chest?", Text("NotificationPopup/container/message"));
            Tap("purchaseButton");
            // The chest takes 10 of the 20 gems, and the character is already unlocked on
            // purchase, before the opening animation runs.
            Assert.Equal(10, Data.GemsBalance);
            Assert.Equal(unlocked + 1, Data.GetTotalUnlockedCharacters());
            EngineLoop.Run(1.5f);
            Assert.Equal("Tap to open", Text("NewCharacterPanel/container/closedContainer/instructionsText"));
            // Taps the cube until its closed container is gone; the bound of 40 taps stops the
            // loop even if it never opens.
            for (int i = 0; i < 40 && Find("closedContainer") != null; i++) Tap("chestCube");
            EngineLoop.Run(2f);
            // The won character becomes the selected one, and its rarity and colour must match the
            // filters chosen above.
            CharacterData won = CharactersDataSet.Instance.GetCharacter(Data.SelectedCharacterId);
            Assert.Equal(CharacterType.Common, won.characterType);
            Assert.Equal(CharacterColor.Green, won.colorType);
            Assert.Equal(won.LocalizedDisplayName, Text("NewCharacterPanel/container/cubeId"));
            Tap("collectButton");
            Assert.Equal(won.LocalizedDisplayName, Text("NewPelratraVisualizationScreen/container/characterName"));
            Tap("continueButton");
            Assert.Null(Find("NewCharacterPanel/container"));
            Assert.Null(Find("ChestPurchasesPopup/container"));
            // No exception may have been recorded by the engine loop during the whole chest
            // sequence.
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ChestWithTooFewGemsOrCancelledCostsNothing()
        {
            OpenStore();
            int unlocked = Data.GetTotalUnlockedCharacters();
            // Cancelling the confirm dialog closes it without charging anything.
            Tap("CommonChest", "chestItemButton", "cancelButton");
            Assert.Null(Find("NotificationPopup/container"));
            // The legendary chest costs more than the 20 gems held, so confirming opens the gem
            // store while gems and the unlocked count stay unchanged.
            Tap("closeChestsButton", "LegendaryChest", "chestItemButton", "purchaseButton");
            Assert.NotNull(Find("CustomStore/container"));
            Assert.Equal(20, Data.GemsBalance);
            Assert.Equal(unlocked, Data.GetTotalUnlockedCharacters());
        }

        [Fact]
        public void RewardedAdsPayAndKeepTheirDailyCaps()
        {
            Boot();
            // The free-coins ad pays 50 coins (30 to 80), and its button is removed afterwards.
            Tap("freeCoinsButton");
            EngineLoop.Run(0.5f);
            Assert.Equal(80, Data.CoinsBalance);
            Assert.Null(Find("freeCoinsButton"));

            // The day's count starts when it is first checked; a count above five closes the day.
            int rewarded = 0;
            // The ten-try bound ends the loop even if the cap never applies. Exactly six rewards
            // are expected, and another purpose stays available, so the cap is kept per purpose.
            for (int i = 0; i < 10 && AdWrapper.Instance.IsAdAvailable(AdWrapper.AdPurpose.ReviveCharacter); i++)
            {
                AdWrapper.Instance.ShowAd(AdLengthType.Short, () => rewarded++, AdWrapper.AdPurpose.ReviveCharacter);
                EngineLoop.Run(0.2f);
            }
            Assert.Equal(6, rewarded);
            Assert.True(AdWrapper.Instance.IsAdAvailable(AdWrapper.AdPurpose.ChestSpeedUp));

            // An ad closed before its reward pays nothing and reports the cancel.
            int cancelled = 0;
            AdWrapper.Instance.ShowAd(AdLengthType.Short, () => rewarded++, AdWrapper.AdPurpose.ChestSpeedUp, () => cancelled++);
            // Destroying the video object and then raising the closed event ends the ad before its
            // reward.
            UnityEngine.Object.DestroyImmediate(Find("IronSourceVideo"));
            AdManager.Instance.ExternalRewardedVideoAdClosedEvent();
            EngineLoop.Run(1.5f);
            Assert.Equal(6, rewarded);
            Assert.Equal(1, cancelled);
            // Setting the stored watching day to a past day makes the next check start a new day,
            // so revive ads become available again.
            PlayerPrefs.SetString("Ad_Watching_Day", "1999-01-01");
            Assert.True(AdWrapper.Instance.IsAdAvailable(AdWrapper.AdPurpose.ReviveCharacter));
        }

        [Fact]
        public void FirstConversationTypesItsLinesThenHintsPlay()
        {
            Boot();
            Tap("jumpAheadButton");
            Assert.Equal("Hello! Welcome to the game.", Text("TalkingPelratraPromptsScreen/container/autoTypeText"));
            Tap("nextButton");
            // The next button is hidden while the following line types out and only returns after
            // the wait.
            Assert.Null(Find("nextButton"));
            EngineLoop.Run(3f);
            Tap("nextButton");
            EngineLoop.Run(3f);
            Assert.Equal("Let us start with a short mission.", Text("autoTypeText"));
            // The last line offers the finish button in place of next.
            Assert.Null(Find("nextButton"));
            Tap("finishButton");
            Assert.Null(Find("TalkingPelratraPromptsScreen/container"));
            // While hinting is active, the play button sits under the tutorial controller;
            // deactivating hinting returns it to the content panel.
            Assert.Equal("TutorialController", Find("playButton").transform.parent.parent.name);
            HintComponent.DeactivateObjectHinting();
            Assert.Equal("contentPanel", Find("playButton").transform.parent.name);
        }

        [Fact]
        public void ToastsShowInTurn()
        {
            Boot();
            Notifications.NotificationManager.Show(Notifications.NotificationType.CoinReward, "50 coins");
            Notifications.NotificationManager.Show(Notifications.NotificationType.GemReward, "5 gems");
            Animator toast = Find("NotificationManager/animatorController").GetComponent<Animator>();
            // One frame at 60 fps is enough for the first queued toast to appear.
            EngineLoop.Step(1f / 60f);
            Assert.Equal("50 coins", Text("animatorController/descriptionText"));
            // The first toast is still shown at about 2.9 seconds and has been replaced by the
            // second at about 3.1 seconds.
            EngineLoop.Run(2.9f);
            Assert.Equal("50 coins", Text("animatorController/descriptionText"));
            EngineLoop.Run(0.2f);
            Assert.Equal("5 gems", Text("animatorController/descriptionText"));
            Assert.True(toast.GetBool("In"));
            // With the queue empty, the animator's In flag is cleared once the second toast's time
            // has passed.
            EngineLoop.Run(3.1f);
            Assert.False(toast.GetBool("In"));
        }

        /// <summary>
        /// Lists the names of the scroll content's active direct children in their order, skipping
        /// the StarterKit row, which StarterKitIsBoughtOnce checks on its own.
        /// </summary>
        private static string[] StorePopupSections()
        {
            Transform content = Find("StorePopup/container/scrollPanel/Content").transform;
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).gameObject)
                .Where(g => g.activeSelf && g.name != "StarterKit").Select(g => g.name).ToArray();
        }
    }
}
