/*
 * Checks the game's own building blocks directly: the Messenger event hub, the back-key callback
 * stack, backend key lookups and the XML data readers for characters, prices and waves. Each test
 * calls the singletons without going through the menus. The engine loop runs only where data must
 * load or a key press needs a frame.
 */
using System.Linq;
using Monetization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rules of the game's own classes and data readers that the jobs rest on.</summary>
    public class RulesTests : GameRun
    {
        [Fact]
        public void MessengerDeliversToMatchingListenersUntilRemoved()
        {
            int plain = 0, coins = 0;
            float meters = 0;
            // Listeners take zero, one or two arguments. The distance listener is never removed,
            // while the other two are removed before a second round of broadcasts. That second
            // round must change nothing, so plain stays 1 and coins stays 5.
            Callback onStart = () => plain++;
            Callback<int> onCoin = c => coins += c;
            Messenger.AddListener(DodgeEventType.StartGame, onStart);
            Messenger.AddListener(DodgeEventType.GrabbedCoin, onCoin);
            Messenger.AddListener<float, Characters.CharacterType>(DodgeEventType.TraveledDistance, (m, t) => meters += m);

            Messenger.Broadcast(DodgeEventType.StartGame);
            Messenger.Broadcast(DodgeEventType.GrabbedCoin, 5);
            Messenger.Broadcast(DodgeEventType.TraveledDistance, 2.5f, Characters.CharacterType.Rare);
            Messenger.RemoveListener(DodgeEventType.StartGame, onStart);
            Messenger.RemoveListener(DodgeEventType.GrabbedCoin, onCoin);
            Messenger.Broadcast(DodgeEventType.StartGame);
            Messenger.Broadcast(DodgeEventType.GrabbedCoin, 5);

            Assert.Equal(1, plain);
            Assert.Equal(5, coins);
            Assert.Equal(2.5f, meters);
        }

        [Fact]
        public void BackKeyRunsTheLatestActionAndRestoreGoesBackOne()
        {
            string ran = "";
            // The first action is assigned with true and the second is assigned over it. Each
            // back-key press needs one frame step to be handled.
            BackButtonHandler.Instance.AssignCallback(() => ran += "a", true);
            BackButtonHandler.Instance.AssignCallback(() => ran += "b");
            Input.PressKey(KeyCode.Escape);
            EngineLoop.Step(1f / 60f);
            // Restoring goes back to the first action, so the second press runs "a".
            BackButtonHandler.Instance.RestoreOldCallback();
            Input.PressKey(KeyCode.Escape);
            EngineLoop.Step(1f / 60f);
            // After clearing, the third press runs nothing, so the record is "ba".
            BackButtonHandler.Instance.ClearCallback();
            Input.PressKey(KeyCode.Escape);
            EngineLoop.Step(1f / 60f);

            Assert.Equal("ba", ran);
        }

        [Fact]
        public void BackendValuesComeFromTitleDataOrTheGivenDefault()
        {
            // Six seconds of engine time let the backend title data load before keys are read.
            EngineLoop.Run(6f);
            BackendGameData data = BackendGameData.Instance;

            // Keys present in the title data return their values, including the per-character-type
            // key for Rare. Missing keys return the given default of 99.
            Assert.Equal(3, data.GetIntKey(BackendGameData.Variables.CHALLENGES_GEMS_REWARD_FREQUENCY, 99));
            Assert.Equal(600, data.GetIntKey(Characters.CharacterType.Rare, BackendGameData.Variables.REVIVAL_TIME, 99));
            Assert.Equal(99, data.GetIntKey(BackendGameData.Variables.CURRENT_GAME_VERSION_OVERRIDE_ANDROID, 99));
            Assert.Equal(99, data.GetIntKey(Characters.CharacterType.Rare, BackendGameData.Variables.STORE_ORDER, 99));
            // ReadData rejects text that is not JSON and returns false. The values read earlier
            // stay in place.
            Assert.False(data.ReadData("not json"));
            Assert.Equal(3, data.GetIntKey(BackendGameData.Variables.CHALLENGES_GEMS_REWARD_FREQUENCY, 99));
        }

        [Fact]
        public void DataReadersFollowTheirRules()
        {
            EngineLoop.Run(6f);
            // A character's prizes: tickets over the prize characters, summing to 100; an unknown id has none.
            var prizes = CharactersDataSet.GetPrizesForId("rc1");
            Assert.Equal(100, prizes.Sum(p => p.GetIntAttribute("probability", 0)));
            Assert.Empty(CharactersDataSet.GetPrizesForId("nobody"));

            // The price list: the bundled file replaces the saved copy only when its version is higher.
            string bundled = Resources.Load<TextAsset>("MonetizationData").text;
            // The bundled file is taken to hold version 2 with Merge at 100 coins. A saved copy at
            // version 0 with Merge at 7 loses to it, so the cost stays 100.
            PlayerPrefs.SetString("MonetizationData", bundled.Replace("version=\"2\"", "version=\"0\"").Replace("key=\"Merge\" costType=\"Coins\" cost=\"100\"", "key=\"Merge\" costType=\"Coins\" cost=\"7\""));
            InventoryController.Instance.ReadCosts(bundled);
            Assert.Equal(100, InventoryController.Instance.GetItemCost(SkuItemType.Merge));
            // A saved copy at version 5 is kept over the bundled file, so its cost of 7 is read.
            PlayerPrefs.SetString("MonetizationData", bundled.Replace("version=\"2\"", "version=\"5\"").Replace("key=\"Merge\" costType=\"Coins\" cost=\"100\"", "key=\"Merge\" costType=\"Coins\" cost=\"7\""));
            InventoryController.Instance.ReadCosts(bundled);
            Assert.Equal(7, InventoryController.Instance.GetItemCost(SkuItemType.Merge));

            // A comment in the saved list is no entry, and the list is written back.
            PlayerPrefs.SetString("MonetizationData", bundled.Replace("version=\"2\"", "version=\"5\"").Replace("<sku key=\"Merge\"", "<!-- spends --><sku key=\"Merge\""));
            InventoryController.Instance.ReadCosts(bundled);
            InventoryController.Instance.SaveFromItems();
            Assert.Contains("<sku key=\"Merge\" costType=\"Coins\" cost=\"100\"", PlayerPrefs.GetString("MonetizationData"));

            // A wave's speed reads the same on a device that writes 2,5.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so "2.5" must still read as 2.5 whatever the
            // current culture. The culture is restored in finally.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Assert.Equal(2.5f, new XMLReader("<wave speed=\"2.5\"/>").Children["wave"].GetFloatAttribute("speed")); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

        }
    }
}
