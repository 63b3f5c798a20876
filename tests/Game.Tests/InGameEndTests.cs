/*
 * Plays runs to their end and follows the end screens by tapping their buttons by object name,
 * then checks GameData balances, records and saved state. The constructor waits for the main menu
 * and taps skipButton without requiring it to exist. Play starts an endless run through the play
 * button, or a mission by setting the game mode and loading InGame, and asserts that the run is in
 * progress. Die reports the death and waits 2 s, so the continue offer is open when it returns.
 * Wait allows at most 15 s for a scene, then adds one second.
 */
using System;
using System.Linq;
using Monetization;
using Rays;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The run's end: game over, the continue offer, mission won and lost, the way back to the menus; the visual scripts.</summary>
    public class InGameEndTests : GameRun
    {
        private static GameData Data { get { return GameData.currentGameData; } }
        private static GameManager Run { get { return GameManager.Instance; } }

        public InGameEndTests()
        {
            WaitForMainMenu();
            // The result of the tap is ignored, so a missing skip button does not fail the test.
            Host.Player.Tap("skipButton");
        }


        private static void Wait(string scene)
        {
            for (int i = 0; i < 30 && SceneManager.GetActiveScene().name != scene; i++) EngineLoop.Run(0.5f);
            EngineLoop.Run(1f);
        }

        /// <summary>Plays an endless run from the main menu, or a mission (as its squad screen's play button loads it).</summary>
        private static void Play(GameMode mode = GameMode.Endless)
        {
            if (mode == GameMode.Endless) Tap("playButton");
            else { GameManager.currentGameMode = mode; SceneManager.LoadScene("InGame"); }
            Wait("InGame");
            Assert.True(Run.GameInProgress);
        }

        /// <summary>The squad's last member dies: after the death sequence the continue offer opens.</summary>
        private static void Die()
        {
            Run.ReportDeath();
            EngineLoop.Run(2f);
        }

        private static string Text(string name) { return Find(name).GetComponent<Text>().text; }
        private static void Gems(int amount) { InventoryController.Instance.UpdateInventory(amount, InventoryItemType.Gems, "", "", false); }

        [Fact]
        public void EndlessGameOverKeepsTheRecordsPaysTheBonusesOnceAndRestartsFromTheHeroScreen()
        {
            // With onboarding done, the game over shows the game-over screen instead of the
            // first-run chest.
            Data.CompleteOnboardingSequence();
            // Twelve common characters unlocked: every common colour and the whole class, which
            // earns the class bonus.
            foreach (string id in new[] { "rc1", "rc2", "rc3", "rc4", "gc1", "gc2", "gc3", "gc4", "bc1", "bc2", "bc3", "bc4" }) Data.UnlockCharacter(id);
            int coins = Data.CoinsBalance;
            Play();
            EngineLoop.Run(2f);
            Run.IncreaseCoins(7, true, Vector3.zero, CoinValues.LowValue);
            int score = ScoreManager.Instance.GetPoints();
            // The run's coins are expected in the balance as soon as the continue offer is
            // declined.
            coins += Run.GetCoinsObtained();
            Die();
            Tap("continueCancelButton");
            Assert.Equal(coins, Data.CoinsBalance);
            // Ten seconds for the game-over screen to fill in.
            EngineLoop.Run(10f);

            Assert.Equal(score, Data.MaxScore);
            Assert.Equal(score, Data.LastScore);
            Assert.True(Data.MaxDistance > 0);
            Assert.Equal(score.ToString(), Text("endlessScoreText"));
            Assert.Equal(Data.MaxDistance + " m", Text("endlessDistanceText"));
            // New record 50, the three common colours 1 each and the whole common class 2.
            Assert.Equal("55", Text("bonusCoinsText"));
            Assert.Equal(coins, Data.CoinsBalance);
            Tap("gameOverRestartButton");
            // The restart button pays the 55 bonus coins and hides itself.
            Assert.Equal(coins + 55, Data.CoinsBalance);
            Assert.False(Active("gameOverRestartButton"));
            // The mission popup's button pays through the same call; once paid, it pays nothing more.
            UnityEngine.Object.FindObjectOfType<GameOverScreen>().AwardBonusCoins();
            Assert.Equal(coins + 55, Data.CoinsBalance);

            // The hero screen's play button starts a new run straight away.
            Tap("heroPlayButton");
            Assert.True(Run.GameInProgress);
            Assert.Empty(EngineLoop.Exceptions);
            // Records and payout are saved.
            Restart();
            // The player boots again on the same folder; 10 s before the records are read.
            EngineLoop.Run(10f);
            Assert.Equal(score, Data.MaxScore);
            Assert.Equal(coins + 55, Data.CoinsBalance);
        }

        [Fact]
        public void FirstGameOverGivesTheOnboardingChestAndGoesBackToTheMenusWorkshop()
        {
            // Onboarding is not completed, so this is the first game over and brings the chest.
            int coins = Data.CoinsBalance, gems = Data.GemsBalance;
            Play();
            coins += Run.GetCoinsObtained();
            Die();
            Tap("continueCancelButton");
            EngineLoop.Run(3f);
            // The chest puts rc3 on the first workbench and adds 50 coins and 10 gems.
            Assert.Equal("rc3", Data.Workbenches[0].CurrentCharacter);
            Assert.Equal(coins + 50, Data.CoinsBalance);
            Assert.Equal(gems + 10, Data.GemsBalance);

            Tap("chestContinueButton");
            Wait("Menus");
            Assert.Equal("WorkShopMenuState", State);
            // The kept singletons are not duplicated; the new scene's screens are the state machine's.
            Assert.All(new[] { typeof(MenusController), typeof(LoadingController), typeof(SocialManager), typeof(ChallengeManager), typeof(BackEndConnector),
                typeof(LocalizationManager), typeof(InventoryController), typeof(AdWrapper), typeof(StoreManager), typeof(NotificationPopup),
                typeof(MissionUnlockedPopup), typeof(TalkingPelratraPromptsScreen), typeof(ScoreManager) },
                t => Assert.Single(UnityEngine.Object.FindObjectsOfType(t)));
            // The main-menu tab first, then its play button, half a second apart.
            Tap("NavMainMenu", "playButton");
            Wait("InGame");
            Assert.True(Run.GameInProgress);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ScoreManager>());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AContinueIsOfferedOncePerRunAndAnAdRevives()
        {
            Play();
            Die();
            // The first death offers an ad and no gem continue.
            Assert.True(Active("continueAdButton"));
            Assert.False(Active("continueGemButton"));
            Tap("continueAdButton");
            EngineLoop.Run(2f);
            Assert.True(Run.GameInProgress);
            Assert.False(Run.CharacterDead);
            // Watching the ad raises the saved revive-ad count to 1.
            Assert.Equal(1, PlayerPrefs.GetInt("Retry_Ad_Count"));

            EngineLoop.Run(2f);
            Die();
            // A second death in the same run offers no ad, and 2 s later the run is over.
            Assert.False(Active("continueAdButton"));
            EngineLoop.Run(2f);
            Assert.False(Run.GameInProgress);
            Assert.True(Active("GameOverScreen/container") || Active("ChestRewardScreen/container"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ContinueWithGemsCostsFiveAndWithoutEnoughGemsTheRunEnds()
        {
            // Today's revive ads are used up, so the offer is paid with gems.
            PlayerPrefs.SetInt("Retry_Ad_Count", 6);
            // Stamps the used-up ad count with today's date so it counts for today.
            PlayerPrefs.SetString("Ad_Watching_Day", DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day);
            Data.CompleteOnboardingSequence();
            int gems = Data.GemsBalance;
            Play();
            Die();
            Assert.True(Active("continueGemButton"));
            // A gem continue costs 5 gems.
            Assert.Equal("5", Text("continueGemCost"));
            Tap("continueGemButton");
            Assert.Equal(gems - 5, Data.GemsBalance);
            Assert.True(Run.GameInProgress);

            // StartMode begins a new endless run, so the continue offer comes again.
            Run.StartMode(GameMode.Endless);
            // Adds 3 minus the balance, which sets it to exactly 3 (a balance of 20 adds -17).
            Gems(3 - Data.GemsBalance);
            Die();
            // With 3 gems the tap takes nothing and ends the run; the game-over screen shows 2 s
            // later.
            Tap("continueGemButton");
            Assert.Equal(3, Data.GemsBalance);
            Assert.False(Run.GameInProgress);
            EngineLoop.Run(2f);
            Assert.True(Active("GameOverScreen/container"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MissionWonPaysTheRewardsAndPutsThePrizeCharacterInAWorkbench()
        {
            int coins = Data.CoinsBalance, gems = Data.GemsBalance;
            Play(GameMode.MissionStarter);
            Run.IncreaseCoins(12, true, Vector3.zero, CoinValues.LowValue);
            Run.IncreaseGems(2);
            int earned = Run.GetCoinsObtained();
            // Three keys clear the mission.
            for (int i = 0; i < 3; i++) Run.OnKeyCollected();
            EngineLoop.Run(3f);
            Assert.True(Active("LevelClearedScreen/container"));
            // The run's coins and its 2 gems are in the balance as soon as the cleared screen
            // shows.
            Assert.Equal(coins + earned, Data.CoinsBalance);
            Assert.Equal(gems + 2, Data.GemsBalance);
            Assert.Equal(earned.ToString(), Text("clearedCoinsText"));
            Assert.False(Data.StarterMissionUnlocked);
            // The base character's prize is a common character, defrosting on the first free bench.
            Assert.Equal(Characters.CharacterType.Common, CharactersDataSet.Instance.GetCharacter(Data.Workbenches[0].CurrentCharacter).characterType);

            Tap("clearedExitButton");
            Wait("Menus");
            Assert.Equal("WorkShopMenuState", State);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MissionLostShowsTheDistanceRetriesAndExitsToTheMainMenu()
        {
            Data.UnlockCharacter("rc1");
            Play(GameMode.MissionEasy);
            EngineLoop.Run(2f);
            Die();
            Tap("continueCancelButton");
            EngineLoop.Run(3f);
            // A lost mission shows the mission's distance score instead of the endless score, plus
            // an exit button.
            Assert.True(Active("missionScoreGO"));
            Assert.False(Active("endlessScoreGO"));
            Assert.True(Active("gameOverExitButton"));

            // The squad screen's play button starts the same mission mode again.
            Tap("gameOverSquadButton", "squadPlayButton");
            Assert.True(Run.GameInProgress);
            Assert.Equal(GameMode.MissionEasy, GameManager.currentGameMode);
            Die();
            Tap("continueCancelButton");
            EngineLoop.Run(2f);
            // Restart from the game-over screen also begins a new run.
            Tap("gameOverRestartButton");
            Assert.True(Run.GameInProgress);
            Die();
            Tap("continueCancelButton");
            EngineLoop.Run(2f);
            // Exit leads back to the main menu, not the workshop.
            Tap("gameOverExitButton");
            Wait("Menus");
            Assert.Equal("MainMenuState", State);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void VisualScriptsRunThroughRunsWithoutErrors()
        {
            Play();
            EngineLoop.Run(10f);
            // After 10 s the water's first child has moved along z.
            Assert.NotEqual(0f, Find("WaterSystem").transform.GetChild(0).localPosition.z);
            Assert.True(Active("WaterGrass"));
            Transform grass = Find("GrassModel0").transform.parent;
            // Exactly one of the two grass models is active.
            Assert.Single(new[] { "GrassModel0", "GrassModel1" }.Where(m => grass.Find(m).gameObject.activeSelf));
            Assert.NotNull(VignetteScript.Instance);

            Run.StartMode(GameMode.MissionEasy);
            EngineLoop.Run(3f);
            // A mission brings its own tiles, here the desert tile with a sprite.
            Assert.NotNull(Find("TileDesert(Clone)").GetComponent<SpriteRenderer>().sprite);
            Run.StartMode(GameMode.MissionHard);
            EngineLoop.Run(3f);
            // Three keys clear the hard mission, whose cleared screen shows the lava background
            // and tile.
            for (int i = 0; i < 3; i++) Run.OnKeyCollected();
            EngineLoop.Run(3f);
            Assert.True(Active("clearedBackgroundLava"));
            Assert.True(Active("clearedTileLava"));
            // The post-processing stand-in draws nothing, so nothing asks the game's material factory for its materials here.
            using (var factory = new UnityEngine.PostProcessing.MaterialFactory()) Assert.Same(factory.Get("Hidden/Post FX/Uber Shader"), factory.Get("Hidden/Post FX/Uber Shader"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
