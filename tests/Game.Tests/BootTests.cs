/*
 * Drives the whole game from a cold start through the engine loop, tapping named UI objects and
 * asserting the current state name, the shared GameData, backend values and the strings shown on
 * screen. Every test except the outdated-version one calls Boot, which runs the loop and then
 * requires the main menu; the two-part-version test sets Application.version before that call.
 * Persistence is checked by writing values, calling Restart and booting again, then reading
 * GameData afresh through the Data property. Most taps go through a helper that fails when the tap
 * does not succeed and then advances one second, while the free-coins test calls Host.Player.Tap
 * directly where a tap has to fail.
 */
using System;
using Monetization;
using Rays;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Boot, save and load, localization, navigation, options and the daily free coins, from the start.</summary>
    public class BootTests : GameRun
    {
        /// <summary>
        /// Reads the label of the named object's Text component, so assertions compare displayed
        /// strings, e.g. "30" for a coin balance of 30.
        /// </summary>
        private static string Text(string name) { return Find(name).GetComponent<Text>().text; }
        /// <summary>
        /// Read on every access rather than cached, so after Restart it gives whatever
        /// GameData.currentGameData holds at that moment.
        /// </summary>
        private static GameData Data { get { return GameData.currentGameData; } }

        /// <summary>
        /// Fails the test with the object's name when the tap does not succeed, then runs one
        /// second of engine time so the tap's effects are in place before the next assertion.
        /// </summary>
        private static void Tap(string name)
        {
            Assert.True(Host.Player.Tap(name), "no active " + name);
            EngineLoop.Run(1f);
        }

        /// <summary>
        /// Seven seconds of engine time must be enough to reach the main menu; tests that expect
        /// boot to stop elsewhere run the loop themselves instead.
        /// </summary>
        private void Boot()
        {
            EngineLoop.Run(7f);
            Assert.Equal(MainMenuState.STATE_NAME, State);
        }

        [Fact]
        public void BootLogsInPullsTheBackendAndEntersTheMainMenu()
        {
            Boot();
            Assert.True(PlayFab.PlayFabClientAPI.IsClientLoggedIn());
            Assert.False(string.IsNullOrEmpty(Data.PlayfabUserId));
            Assert.Equal(Data.PlayfabUserId, Data.UserPlayFabInfo.PlayFabId);
            Assert.Equal("NA", Data.ContinentZone);
            Assert.True(GameClock.Instance.IsOnlineClockAvailable());
            // The 50-coin ad reward is read from backend data, and
            // FreeCoinsFromARewardedAdOnceADay relies on this amount.
            Assert.Equal(50, BackendGameData.Instance.GetIntKey(BackendGameData.Variables.FREE_COINS_AD_REWARD_AMOUNT));
            Assert.Equal("v1.0.0", Find("LoadingBackEndScreen").GetComponent<LoadingBackEndScreen>().VersionText.text);
            Assert.False(Find("LoadingBackEndScreen").GetComponent<LoadingBackEndScreen>().ContentPanel.activeSelf);
            // Starting balances of 30 coins and 20 gems and a best dodge of 0 are checked as shown
            // text.
            Assert.Equal("30", Text("coinsText"));
            Assert.Equal("20", Text("gemsText"));
            Assert.Equal("0", Text("bestDodgeValue"));
        }

        [Fact]
        public void AnOutdatedVersionStopsAtTheForceUpdateView()
        {
            // The version is set before the loop runs so the backend check sees 0.9.0; the loop
            // then runs 20 seconds, well past Boot's 7, and the state must still be the loading
            // one.
            Application.version = "0.9.0";
            EngineLoop.Run(20f);
            Assert.Equal(LoadingBackEndMenuState.STATE_NAME, State);
            Tap("goToStoreButton");
            Assert.StartsWith("market://", Application.LastOpenedUrl);
        }

        [Fact]
        public void AVersionThatIsNotThreeNumbersSkipsTheCheck()
        {
            // A two-part version must not block boot, so the main menu assertion inside Boot is
            // the whole test.
            Application.version = "1.0";
            Boot();
        }

        [Fact]
        public void BalancesUnlocksWorkbenchesAndSquadsSurviveARestart()
        {
            Boot();
            Data.CoinsBalance = 777;
            Data.GemsBalance = 55;
            Data.UnlockCharacter("rc1", false, false);
            InventoryController.Instance.UnlockWorkbench(1);
            Data.SquadSlots[1].AssignCharacter("rc1");
            // Save is called before Restart; the assertions after the second Boot check what was
            // loaded back.
            SaveLoadManager.Save();

            Restart();
            Boot();
            Assert.Equal(777, Data.CoinsBalance);
            Assert.Equal(55, Data.GemsBalance);
            Assert.True(Data.IsCharacterUnlocked("rc1"));
            Assert.True(Data.Workbenches[1].IsUnlocked);
            Assert.Equal("rc1", Data.SquadSlots[1].CurrentCharacter);
            // The restored balance also has to reach the coin label, not just GameData.
            Assert.Equal("777", Text("coinsText"));
        }

        [Fact]
        public void TheLanguageChangeReloadsTheTranslations()
        {
            Boot();
            Tap("settingsButton");
            Assert.Equal("English", Text("currentLanguageText"));
            // The balance is set before switching language so the coin label is redrawn in the new
            // locale: 12345 shows as "12.345" under es-ES, whose group separator is a dot.
            Data.CoinsBalance = 12345;
            Tap("nextLanguageButton");
            Assert.Equal("Spanish", Text("currentLanguageText"));
            Assert.Equal("es-ES", LocalizationManager.Instance.GetTranslation("LOCALE"));
            // Spanish is stored as index 1 under the Current_Language PlayerPrefs key.
            Assert.Equal(1, PlayerPrefs.GetInt("Current_Language"));
            Assert.Equal("12.345", Text("coinsText"));
            // An unknown key gives the literal KEY_NOT_FOUND.
            Assert.Equal("KEY_NOT_FOUND", LocalizationManager.Instance.GetTranslation("NO_SUCH_KEY"));
        }

        [Fact]
        public void ScreensMoveBetweenStatesAndBack()
        {
            Boot();
            Tap("settingsButton");
            Assert.Equal(OptionsMenuState.STATE_NAME, State);
            Tap("optionsBackButton");
            Assert.Equal(MainMenuState.STATE_NAME, State);
            Tap("missionsButton");
            Assert.Equal(MissionsMenuState.STATE_NAME, State);
            // Escape is fed through Input rather than the Tap helper, so it needs its own
            // one-second run.
            Input.PressKey(KeyCode.Escape);
            EngineLoop.Run(1f);
            Assert.Equal(MainMenuState.STATE_NAME, State);
            // The navigation buttons must reach the same states as each screen's own back buttons.
            Tap("NavOptions");
            Assert.Equal(OptionsMenuState.STATE_NAME, State);
            Tap("NavMainMenu");
            Assert.Equal(MainMenuState.STATE_NAME, State);
            Tap("NavCharacters");
            Assert.Equal(CharacterMenuState.STATE_NAME, State);
            Tap("charactersBackButton");
            Assert.Equal(MainMenuState.STATE_NAME, State);
            // After options is left, its ContentPanel must be inactive, so leaving a state hides
            // its screen.
            Assert.False(Find("OptionsScreen").GetComponent<OptionsScreen>().ContentPanel.activeSelf);
        }

        [Fact]
        public void OptionsSaveVolumesAndShowAboutPrivacyAndPlayerId()
        {
            Boot();
            Tap("settingsButton");
            OptionsScreen options = Find("OptionsScreen").GetComponent<OptionsScreen>();
            options.MusicSlider.value = 0.25f;
            options.SoundEffectsSlider.value = 0.5f;
            // The sliders are set directly; the tap then runs the loop so the effects volume of
            // 0.5 can be checked right away, while music is only checked after the restart.
            Tap("soundEffectsSlider");
            Assert.Equal(0.5f, AudioManager.Instance.GetSFXVolume());
            Tap("aboutButton");
            Assert.True(options.AboutPanel.activeSelf);
            Tap("closeAboutButton");
            Assert.False(options.AboutPanel.activeSelf);
            Tap("privacyPolicy");
            Assert.Contains("privacy", Application.LastOpenedUrl);
            Tap("playerInfoButton");
            Assert.Contains(Data.PlayfabUserId, Text("message"));
            Tap("linkAccountButton");
            // Linking sets LinkedToFacebook and leaves the link button non-interactable.
            Assert.True(Data.LinkedToFacebook);
            Assert.False(options.LinkAccountButton.interactable);

            // Restart followed by Boot checks that both volumes were stored: 0.25 for music and
            // 0.5 for effects.
            Restart();
            Boot();
            Assert.Equal(0.25f, AudioManager.Instance.GetMusicVolume());
            Assert.Equal(0.5f, AudioManager.Instance.GetSFXVolume());
        }

        [Fact]
        public void FreeCoinsFromARewardedAdOnceADay()
        {
            Boot();
            Tap("freeCoinsButton");
            // Five more seconds let the rewarded ad finish: 30 starting coins plus the 50-coin
            // backend reward make 80.
            EngineLoop.Run(5f);
            Assert.Equal(80, Data.CoinsBalance);
            // Host.Player.Tap is called directly, not through the helper, because this tap must
            // now fail.
            Assert.False(Host.Player.Tap("freeCoinsButton"));

            Restart();
            Boot();
            // After a restart the balance is still 80 and the button still cannot be tapped, so
            // the daily claim persists across sessions.
            Assert.Equal(80, Data.CoinsBalance);
            Assert.False(Host.Player.Tap("freeCoinsButton"));
        }
    }
}
