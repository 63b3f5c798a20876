/*
 * Drives the game through the host player by tapping named objects on the Menus scene, stepping
 * engine time, and then checking GameData balances, workbenches, squad slots, PlayerPrefs keys and
 * the menu state. Each test starts from the fresh player that the GameRun constructor builds, so
 * cards, coins and gems seeded by one test do not reach another. The worked numbers below assume a
 * fresh game's balances of 30 coins and 20 gems. The starter-mission test shows both: it ends with
 * 30 coins and with 15 gems after a 5-gem purchase.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Characters;
using Monetization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Characters and merge, the workshop, missions, squad and hero: taps on the Menus scene.</summary>
    public class CharactersTests : GameRun
    {
        /// <summary>
        /// A property read on every use rather than a cached field, so after Restart it returns the
        /// data the restarted player loaded.
        /// </summary>
        private static GameData Data { get { return GameData.currentGameData; } }

        /// <summary>
        /// WaitForMainMenu gives up after 20 steps without failing. A test that never reaches the
        /// main menu therefore fails at its first Tap with "no " and the object's name.
        /// </summary>
        private void ToMainMenu()
        {
            WaitForMainMenu();
            EngineLoop.Run(1f);
        }


        /// <summary>
        /// Adds one card per UnlockCharacter call, so Own("rc1", 3) gives three cards. Zero or a
        /// negative count adds nothing.
        /// </summary>
        private static void Own(string id, int cards) { for (int i = 0; i < cards; i++) Data.UnlockCharacter(id); }
        private static void Coins(int amount) { InventoryController.Instance.UpdateInventory(amount, InventoryItemType.Coins, "", "", false); }
        /// <summary>
        /// Throws if no notification popup is found, since Find returns null for it.
        /// </summary>
        private static string Message { get { return Find("NotificationPopup/container/message").GetComponent<Text>().text; } }

        /// <summary>Moves the game clock ahead, as if that much time had passed.</summary>
        private static void Later(TimeSpan span)
        {
            // Moves the clock's private offset so the game's notion of now jumps ahead without
            // waiting. If the field is renamed, GetField returns null and the next line throws.
            var f = typeof(GameClock).GetField("_serverOffset", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            f.SetValue(GameClock.Instance, (TimeSpan)f.GetValue(GameClock.Instance) + span);
        }

        [Fact]
        public void FourRedCommonsMergeIntoARareRedOnAFreeBench()
        {
            ToMainMenu();
            Own("rc1", 3);
            Own("rc2", 2);
            Coins(100);
            // Selects rc1, rc1, rc2 and rc1 into the four merge slots. That uses 3 of 3 rc1 and 1
            // of 2 rc2, and the merge takes the 100 added coins: 130 - 100 = 30.
            Tap("NavCharacters", "rc1", "rc1", "rc2", "rc1", "mergeCharactersButton");
            Assert.Equal(30, Data.CoinsBalance);
            Assert.Equal(0, Data.GetNumberOfCards("rc1"));
            Assert.Equal(1, Data.GetNumberOfCards("rc2"));
            // The pending-merge key holds 1 while the dice roll is still owed.
            Assert.Equal(1, PlayerPrefs.GetInt(MergeDiceLogic.PENDING_MERGE_KEY));
            int gems = Data.GemsBalance;

            // The die first lands on its coin face, then its gem face: each pays its bonus at the end and rolls again.
            EngineLoop.Run(8f);
            // The landing callbacks are called directly instead of waiting for the die to settle.
            DiceElement die = Find("dice").GetComponent<DiceElement>();
            die.LandedCallback(DiceElement.DiceSide.Up);
            die.LandedCallback(DiceElement.DiceSide.Down);
            // The die is thrown until it shows a colour, then a rarity (its coin and gem faces throw again).
            for (int i = 0; i < 300 && PlayerPrefs.GetInt(MergeDiceLogic.PENDING_MERGE_KEY) == 1; i++) Tap("rollDiceButton");
            EngineLoop.Run(1f);
            // 30 coins plus the coin face's bonus must reach at least 40, and the gem face must
            // add at least 2 gems.
            Assert.True(Data.CoinsBalance >= 40 && Data.GemsBalance >= gems + 2, Data.CoinsBalance + " coins, " + Data.GemsBalance + " gems");
            CharacterData result = CharactersDataSet.Instance.GetCharacter(Data.Workbenches[0].CurrentCharacter);
            Assert.Equal(CharacterType.Rare, result.characterType);
            Assert.Equal(CharacterColor.Red, result.colorType);
            Assert.Equal("WorkShopMenuState", State);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MergeCutOffByAQuitStartsItsFallbackResultAtTheNextStart()
        {
            ToMainMenu();
            Own("bc1", 4);
            Coins(100);
            // Restart quits while the merge is still pending, before any dice roll.
            Tap("NavCharacters", "bc1", "bc1", "bc1", "bc1", "mergeCharactersButton");
            Restart();
            ToMainMenu();
            // On the next start the pending merge resolves without a roll. Four Blue commons give
            // a Rare Blue, and the key is cleared.
            CharacterData result = CharactersDataSet.Instance.GetCharacter(Data.Workbenches[0].CurrentCharacter);
            Assert.Equal(CharacterType.Rare, result.characterType);
            Assert.Equal(CharacterColor.Blue, result.colorType);
            Assert.Equal(0, PlayerPrefs.GetInt(MergeDiceLogic.PENDING_MERGE_KEY));
            Assert.Equal(0, Data.GetNumberOfCards("bc1"));
            Assert.Equal(30, Data.CoinsBalance);
        }

        [Fact]
        public void MergeWithoutEnoughCoinsKeepsTheCharacters()
        {
            ToMainMenu();
            Own("gc1", 4);
            // With no coins added and only three slots filled, the merge is refused for the count
            // before the price is checked.
            Tap("NavCharacters", "gc1", "gc1", "gc1");
            Tap("mergeCharactersButton");
            Assert.Equal("You need four characters to merge.", Message);
            Tap("okButton", "gc1", "mergeCharactersButton");
            Assert.Equal("Not enough coins. Go to the store?", Message);
            // Neither refusal takes cards or occupies a bench.
            Assert.Equal(4, Data.GetNumberOfCards("gc1"));
            Assert.False(Data.Workbenches[0].IsBusy);
        }

        [Fact]
        public void SpareCopiesFromABenchSuggestAMergeOfFour()
        {
            ToMainMenu();
            Own("rc1", 4);
            Coins(100);
            InventoryController.Instance.StartDefrostingCharacter("rc1");
            // Accelerating with gems opens the bench at once.
            Tap("workbenchesButton", "accelerateButton", "purchaseButton");
            EngineLoop.Run(1.5f);
            // Host.Player.Tap returns false instead of failing, and the loop ends when the closed
            // chest is no longer found.
            for (int i = 0; i < 40 && Find("closedContainer") != null; i++) Host.Player.Tap("chestCube");
            EngineLoop.Run(2f);
            Tap("collectButton");
            // Four owned copies plus the one collected from the bench show as x5.
            Assert.Equal("x5", Find("MergeEncouragePopup/container/mainCharacterNumber").GetComponent<Text>().text);

            Tap("encourageMergeButton");
            Assert.Equal("CharacterMenuState", State);
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal("rc1", Find("MergeSlot" + i).GetComponent<MergeButton>().Data.id));
            Tap("mergeCharactersButton");
            // The merge uses 4 of the 5 copies, leaving 1.
            Assert.Equal(1, Data.GetNumberOfCards("rc1"));
            Assert.Equal(30, Data.CoinsBalance);
        }

        [Fact]
        public void PieChartWeighsColoursByCount()
        {
            ToMainMenu();
            PieChart chart = new GameObject("chart").AddComponent<PieChart>();
            Image[] wedges = { new GameObject("w0").AddComponent<Image>(), new GameObject("w1").AddComponent<Image>() };
            // Gives the chart two wedge images through its private field before it fills the tree.
            Host.GameScenes.Set(chart, "_availableWedges", wedges);
            EngineLoop.FillTree(chart.gameObject);
            foreach (string id in new[] { "rc1", "rc2", "bc1" }) chart.AddItem(CharactersDataSet.Instance.GetCharacter(id));
            // Two Red characters and one Blue out of three give wedges of 2/3 and 1/3.
            Assert.Equal(2f / 3f, wedges[0].fillAmount, 3);
            Assert.Equal(1f / 3f, wedges[1].fillAmount, 3);
            Assert.Equal(CharacterType.Rare, chart.GetTypeWinner());
            Assert.Contains(chart.GetColorWinner(), new[] { CharacterColor.Red, CharacterColor.Blue });
        }

        [Fact]
        public void WorkbenchesAreUnlockedWithGemsInOrder()
        {
            ToMainMenu();
            Tap("workbenchesButton");
            // Bench 2 cannot be tapped until bench 1 is unlocked.
            Assert.False(Host.Player.Tap("UnlockBench2"));
            Tap("UnlockBench1", "purchaseButton");
            Assert.True(Data.Workbenches[1].IsUnlocked);
            // Bench 1 takes all 20 gems.
            Assert.Equal(0, Data.GemsBalance);

            Tap("UnlockBench2", "purchaseButton");
            // With 0 gems left, the second purchase unlocks nothing.
            Assert.False(Data.Workbenches[2].IsUnlocked);
            Restart();
            ToMainMenu();
            // The unlock survives a restart on the same data folder.
            Assert.True(Data.Workbenches[1].IsUnlocked);
        }

        [Fact]
        public void BenchTimerSpeedsUpWithAnAdAndOpensWhenReady()
        {
            ToMainMenu();
            // Cleared so the check below sees only the notification scheduled by this bench.
            NotificationManager.Scheduled.Clear();
            Tap("workbenchesButton");
            // An empty bench hides its timer and its speed-up buttons.
            Assert.False(Host.Player.Tap("accelerateButton"));
            Assert.False(Host.Player.Tap("speedUpAdButton"));
            InventoryController.Instance.StartDefrostingCharacter("rc1");
            // A defrost of 300 s schedules notification 0 for 5 minutes ahead.
            Assert.Contains(NotificationManager.Scheduled, n => n.Id == 0 && n.Delay == TimeSpan.FromSeconds(300));
            Tap("Bench0");
            // A few seconds of taps leave between 4 m 50 s and 4 m 59 s on the timer.
            Assert.StartsWith("4 m 5", Find("timer").GetComponent<Text>().text);

            Tap("speedUpAdButton");
            EngineLoop.Run(2f);
            Assert.True(Data.Workbenches[0].SpedUp);
            // The ad roughly halves the remaining time, from about 298 s to 140–151 s.
            Assert.InRange(Data.Workbenches[0].TimeLeft.TotalSeconds, 140, 151);

            // Three minutes exceed the at most 151 s left, so the next second of engine time
            // finishes the bench.
            Later(TimeSpan.FromMinutes(3));
            EngineLoop.Run(1f);
            Assert.False(Data.Workbenches[0].IsBusy);
            Assert.True(Data.IsCharacterUnlocked("rc1"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void BenchFinishedWithGemsOpensAndOffersTheNewMission()
        {
            ToMainMenu();
            Data.CompleteOnboardingSequence();
            InventoryController.Instance.StartDefrostingCharacter("rc1");
            Tap("workbenchesButton", "accelerateButton", "purchaseButton");
            // 20 - 16 = 4 gems for finishing the bench.
            Assert.Equal(16, Data.GemsBalance);
            Assert.False(Data.Workbenches[0].IsBusy);
            Assert.True(Data.IsCharacterUnlocked("rc1"));

            EngineLoop.Run(1.5f);
            for (int i = 0; i < 40 && Find("closedContainer") != null; i++) Host.Player.Tap("chestCube");
            EngineLoop.Run(2f);
            Tap("collectButton", "continueButton");
            Assert.Equal("Common rescue", Find("MissionUnlockedPopup/container/missionNameTitle").GetComponent<Text>().text);
            // Shown the first time: back to the main menu, which hints the missions.
            Tap("missionOkButton");
            Assert.Equal("MainMenuState", State);
            // The PlayerPrefs flag records that the easy mission's popup was shown, so it is shown
            // only the first time.
            Assert.Equal(1, PlayerPrefs.GetInt("ShownMissionUnlockedPopupMissionEasy"));
        }

        [Fact]
        public void StarterMissionIsBoughtWithGemsWhenCoinsFallShort()
        {
            ToMainMenu();
            Tap("missionsButton");
            Assert.Equal(0.6f, Find("StarterMissionFill").GetComponent<Image>().fillAmount, 3);
            Tap("BuyStarterMission");
            // 30 coins fall short of the price, so a gem price of 5 is offered.
            Assert.Equal("5", Find("useGemsAmountText").GetComponent<Text>().text);
            Tap("useGemsButton");
            EngineLoop.Run(2f);
            Assert.Equal(15, Data.GemsBalance);
            Assert.Equal(30, Data.CoinsBalance);
            Assert.True(Data.StarterMissionUnlocked);
            Assert.Equal("InGame", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SquadSlotIsRentedWithGemsAndTheSquadPlays()
        {
            ToMainMenu();
            Own("rc1", 1);
            Own("gc1", 1);
            Coins(100);
            Tap("missionsButton", "BuyEasyMission");
            // The easy mission costs 100: 130 - 100 = 30.
            Assert.Equal(30, Data.CoinsBalance);
            Assert.True(Data.DesertMissionUnlocked);
            Assert.Equal("SquadSelectionState", State);

            Tap("ShowSlot1", "BuySlot1");
            // BuySlot1 cannot be paid with 30 coins, so the slot stays unavailable.
            Assert.False(Data.SquadSlots[1].IsAvailable);
            Tap("ShowSlot1", "RentSlot1", "purchaseButton");
            Assert.True(Data.SquadSlots[1].WasRented);
            // Renting takes 5 of the 20 gems.
            Assert.Equal(15, Data.GemsBalance);
            Tap("gc1", "squadPlayButton");
            EngineLoop.Run(2f);
            // rc1 already sits in slot 0, and gc1 is tapped into slot 1.
            Assert.Equal(new[] { "rc1", "gc1" }, Data.SquadSlots.Take(2).Select(s => s.CurrentCharacter));
            Assert.Equal("InGame", SceneManager.GetActiveScene().name);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void EmptySquadDoesNotPlay()
        {
            ToMainMenu();
            Own("rc1", 1);
            Coins(100);
            // Removing slot 0's character leaves the squad empty, so play is refused and no scene
            // loads.
            Tap("missionsButton", "BuyEasyMission", "RemoveFromSlot0", "squadPlayButton");
            Assert.Equal("Choose at least one squad member.", Message);
            Assert.Equal("Menus", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void DeadHeroIsRevivedWithCoinsThenRuns()
        {
            ToMainMenu();
            Own("rc1", 1);
            Data.GetCharacterAliveData("rc1").KillCharacter();
            Tap("NavCharacters", "NavMainMenu", "playButton", "rc1");
            Assert.Equal("HeroSelectionState", State);
            Tap("heroPlayButton");
            // A dead hero blocks play: the InGame scene does not load.
            Assert.Equal("Menus", SceneManager.GetActiveScene().name);

            Tap("heroReviveButton");
            Assert.True(Data.GetCharacterAliveData("rc1").IsAlive);
            // Reviving costs 9 of the 30 coins.
            Assert.Equal(21, Data.CoinsBalance);
            Tap("heroPlayButton");
            EngineLoop.Run(2f);
            Assert.Equal("rc1", Data.SquadSlots[0].CurrentCharacter);
            Assert.Equal("InGame", SceneManager.GetActiveScene().name);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
