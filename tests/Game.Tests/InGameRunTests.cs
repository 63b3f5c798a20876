/*
 * Drives the game through its engine loop to check a run from end to end. Each test reaches the
 * main menu, taps buttons by object name and waits for the InGame scene. It then inspects the
 * GameManager, ScoreManager and EnvironmentController singletons. Time only moves through
 * EngineLoop.Run and EngineLoop.Step, so every wait is a loop with an upper bound instead of a
 * sleep. Some tests set GameManager's disable flags, or BossController's static boss switch, to
 * make the board predictable. The boss switch is reset in a finally block because a static value
 * stays set after its test ends.
 */
using System.Linq;
using Monetization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The run: starting it from the menus, the board, moving by taps on cells, score and pause.</summary>
    public class InGameRunTests : GameRun
    {
        /// <summary>
        /// Both properties read the singleton again on each access. A test that restarts the mode
        /// with StartMode therefore still reaches the current manager and hero.
        /// </summary>
        private static GameManager Run { get { return GameManager.Instance; } }
        private static MainCharacter Hero { get { return GameManager.Instance.Character; } }

        /// <summary>
        /// Waits for the menus to reach the main menu. It then runs one more second of engine time
        /// before the first tap.
        /// </summary>
        private void ToMainMenu()
        {
            WaitForMainMenu();
            EngineLoop.Run(1f);
        }


        private static void ToInGame()
        {
            // Polls in half-second steps, at most 20 times (10 s of engine time), until the active
            // scene is InGame. If the scene never loads, the loop simply ends and the assertions
            // that follow fail. The extra half second gives the newly loaded scene some frames
            // before anything is checked.
            for (int i = 0; i < 20 && SceneManager.GetActiveScene().name != "InGame"; i++) EngineLoop.Run(0.5f);
            EngineLoop.Run(0.5f);
        }

        /// <summary>
        /// The main menu's play button starts an endless run, as the first test asserts.
        /// </summary>
        private void StartEndless()
        {
            ToMainMenu();
            Tap("playButton");
            ToInGame();
        }


        /// <summary>The clip the music player plays (J21: the music follows the mode).</summary>
        private static string Music()
        {
            // Single throws unless exactly one AudioSource on the audio manager is both playing
            // and looping. Every test that calls this therefore also checks that only one music
            // track runs at a time.
            return Rays.AudioManager.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying && s.loop).clip.name;
        }

        [Fact]
        public void EndlessRunStartsFromPlayWithTheSelectedHeroAndTheHud()
        {
            StartEndless();
            Assert.Equal(Rays.GameMode.Endless, GameManager.currentGameMode);
            Assert.True(Run.GameInProgress);
            Assert.Equal(GameData.currentGameData.SelectedCharacterId, Hero.CurrentCharacterId);
            // The last digit of a cell name is its column (MatrixX). The tap test and
            // HorizontalBomb both rely on this.
            Assert.Equal("Cell_3_2", Hero.CurrentCell.name);
            Assert.True(Active("endlessContainer"));
            Assert.False(Active("missionContainer"));
            Assert.Equal("0", Find("endlessCoinsText").GetComponent<Text>().text);
            Assert.Equal("endlessMusic", Music());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MissionRunStartsFromTheSquadOnItsThemeWithTheSquadStrip()
        {
            ToMainMenu();
            // Unlocks rc1 and grants 100 coins before the easy mission is bought. The taps then
            // open the missions screen, buy the easy mission and start the run from the squad
            // screen.
            GameData.currentGameData.UnlockCharacter("rc1");
            InventoryController.Instance.UpdateInventory(100, InventoryItemType.Coins, "", "", false);
            Tap("missionsButton", "BuyEasyMission", "squadPlayButton");
            ToInGame();
            Assert.Equal(Rays.GameMode.MissionEasy, GameManager.currentGameMode);
            Assert.True(Run.GameInProgress);
            Assert.Equal("rc1", Hero.CurrentCharacterId);
            // The easy mission's theme is desert, so only the desert background may be active.
            Assert.Equal(EnvironmentController.EnvironmentState.Desert, EnvironmentController.Instance.GetCurrentState());
            Assert.True(Active("MissionBackgroundDesert"));
            Assert.False(Active("MissionBackgroundGrass"));
            Assert.True(Active("missionContainer"));
            Assert.False(Active("endlessContainer"));
            Assert.True(Find("SquadMember0/characterImage").GetComponent<Image>().enabled);
            Assert.False(Find("SquadMember1/characterImage").GetComponent<Image>().enabled);
            Assert.Equal("commonMissionMusic", Music());
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>A common hero (bc3, whose data plays the music faster) gets the shield offer.</summary>
        [Fact]
        public void ShieldOfferHidesTheHudUntilItsTimeRunsOut()
        {
            ToMainMenu();
            GameData.currentGameData.UnlockCharacter("bc3");
            // Goes to the characters screen and back to the main menu, then opens play, picks bc3
            // and starts the run with that hero.
            Tap("NavCharacters", "NavMainMenu", "playButton", "bc3", "heroPlayButton");
            ToInGame();
            Assert.Equal("bc3", Hero.CurrentCharacterId);
            // A looping music source routed to the mixer group named pitchMixer is what the
            // summary means by music played faster for this hero.
            Assert.Equal("pitchMixer", Rays.AudioManager.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying && s.loop).outputAudioMixerGroup.name);
            Assert.True(Active("EndlessBuyShields1"));
            Assert.False(Active("EndlessBuyShields2"));
            Assert.False(Active("pauseButton"));
            // A fill between 0.3 and 0.7 after 3 s shows that the offer's time bar is partly
            // drained, neither full nor empty. Five seconds later the offer is over and the pause
            // button is back.
            EngineLoop.Run(3f);
            float bar = Find("EndlessShieldTimeBar").GetComponent<Image>().fillAmount;
            Assert.InRange(bar, 0.3f, 0.7f);
            EngineLoop.Run(5f);
            Assert.True(Active("pauseButton"));
            Assert.True(Run.GameInProgress);
        }

        [Fact]
        public void EachMissionModeStartsInPlaceOnItsTheme()
        {
            StartEndless();
            // Switches modes in place from a running endless game without going back through the
            // menus. Each mode's theme comes from the controller's own mapping, so the expected
            // background name is built from it.
            foreach (var mode in new[] { Rays.GameMode.MissionStarter, Rays.GameMode.MissionEasy, Rays.GameMode.MissionMedium, Rays.GameMode.MissionHard })
            {
                Run.StartMode(mode);
                EngineLoop.Run(1f);
                EnvironmentController.EnvironmentState theme = EnvironmentController.Instance.FromGameModeToEnvironmentState(mode);
                Assert.True(Run.GameInProgress);
                Assert.Equal(theme, EnvironmentController.Instance.GetCurrentState());
                Assert.True(Active("MissionBackground" + theme));
                Assert.True(Active("missionContainer"));
                // Of the four modes, only the starter mission has no squad strip.
                Assert.Equal(mode != Rays.GameMode.MissionStarter, Active("SquadVisualizer"));
            }
        }

        [Fact]
        public void TapOnACellMovesTheHeroThere()
        {
            StartEndless();
            Tap("Cell_4_1");
            // After the tap, the hero sits in column 1 and is parented to the target cell. The
            // board matrix holds MainCharacter.MatrixValue at that column, in the row of the
            // hero's current cell.
            Assert.Equal(1, Hero.CurrentCell.MatrixX);
            Assert.Same(Hero.CurrentCell.transform, Hero.transform.parent);
            Assert.Equal(MainCharacter.MatrixValue, MatrixData.Instance.Data[Hero.CurrentCell.MatrixY][1].Value);
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>The run restarted on a still board with no random bombs, hazards or pickups (the game's test switches).</summary>
        private static void StillBoard()
        {
            // The chained assignment sets all five flags to true. StartMode then restarts the
            // endless run with the flags in effect.
            Run.disableGridMovement = Run.disableDeath = Run.disableBombs = Run.disableHazards = Run.disablePositiveElements = true;
            Run.StartMode(Rays.GameMode.Endless);
            EngineLoop.Run(1f);
        }

        private static void HorizontalBomb(string cell)
        {
            // Spawns a horizontal bomb on the named cell and places it. Its position in the row
            // comes from the last character of the name: for Cell_4_4, '4' - '0' = 4. This only
            // works for single-digit columns. RefreshMatrixData then updates the board matrix so
            // that it includes the bomb.
            SingleCellElement bomb = Find(cell).GetComponent<HitAreaScript>().SpawnBombHorizontal(1, true);
            bomb.PlaceElement();
            bomb.PositionInRow = cell[cell.Length - 1] - '0';
            Run.RefreshMatrixData(0);
        }

        [Fact]
        public void MovingNextToABombInItsLineIsARiskyMoveAndTwoBlastsBesideTheHeroSingeIt()
        {
            StartEndless();
            StillBoard();
            // Resetting the score lets the test assert exact totals rather than differences.
            ScoreManager.Instance.Reset();
            HorizontalBomb("Cell_4_4");
            // Moving to Cell_4_3, next to the bomb on Cell_4_4, counts as a risky move. It scores
            // 50 points and raises the multiplier to 1.1.
            Tap("Cell_4_3");
            Assert.Equal(50, ScoreManager.Instance.GetPoints());
            Assert.Equal(1.1f, ScoreManager.Instance.GetMultiplier());
            // Moving away and waiting 6 s lets the combo expire.
            Tap("Cell_2_2");
            EngineLoop.Run(6f);
            Assert.Equal(1f, ScoreManager.Instance.GetMultiplier()); // the combo ran out

            // Two blasts at once on the rows before and behind the hero.
            Tap("Cell_3_2");
            int score = ScoreManager.Instance.GetPoints(), singes = 0;
            Random.InitState(2); // both bombs fall within the half second that singes count together
            HorizontalBomb("Cell_2_0");
            HorizontalBomb("Cell_4_4");
            // Reseeding from the tick count ends the fixed seed for the rest of the process.
            Random.InitState(System.Environment.TickCount);
            // Keeps the largest count broadcast, so the test sees the highest number of singes
            // counted together.
            Callback<int> singed = n => singes = System.Math.Max(singes, n);
            Messenger.AddListener(DodgeEventType.SingedByExplosions, singed);
            EngineLoop.Run(6f);
            // Removing the listener keeps it from being called after this test.
            Messenger.RemoveListener(DodgeEventType.SingedByExplosions, singed);
            Assert.Equal(2, singes);
            // Two singes at once add 500 points and bring the multiplier back to 1.1.
            Assert.Equal(score + 500, ScoreManager.Instance.GetPoints());
            Assert.Equal(1.1f, ScoreManager.Instance.GetMultiplier());
        }

        [Fact]
        public void BoardScrollsOneRowAMeterAndScoresTheDistance()
        {
            StartEndless();
            Run.disableDeath = true;
            // Over 10 s the hero's cell moves forward in z as the board scrolls. The score must
            // grow by at least 5 meters at 100 points each.
            Vector3 start = Hero.CurrentCell.transform.position;
            int score = ScoreManager.Instance.GetPoints();
            EngineLoop.Run(10f);
            Assert.True(Hero.CurrentCell.transform.position.z > start.z);
            Assert.True(ScoreManager.Instance.GetPoints() >= score + 5 * 100);
            Assert.Equal(0, Run.GetCurrentWaveIndex());
            Assert.Equal(2f, Run.CurrentUnitsPerSecond); // the first wave's speed, reached after the start ramp
            // After 22 s in total the second wave has begun, with its speed of 2.5.
            EngineLoop.Run(12f);
            Assert.Equal(1, Run.GetCurrentWaveIndex());
            Assert.Equal(2.5f, Run.CurrentUnitsPerSecond);
            // Designed bomb patterns come every 16 s of attacks; a pattern's bomb goes off on the board.
            Rays.BombsExperiencesController patterns = Rays.BombsExperiencesController.Instance;
            BombScript[] placed = { };
            // Steps one 60 fps frame at a time, for up to 1200 frames (20 s), until a pattern is
            // in progress. placed holds the bombs that appeared in the frame the pattern began,
            // and the first of them is followed.
            for (int i = 0; i < 1200 && !patterns.IsExperienceStillInProgress(); i++) placed = StepForPlacedBombs();
            Assert.True(patterns.IsExperienceStillInProgress());
            HitAreaScript cell = placed[0].HitArea;
            // Steps for up to 600 frames (10 s) while that bomb is still active. Once it has gone
            // off, its cell must be dangerous.
            for (int i = 0; i < 600 && placed[0].IsActive; i++) EngineLoop.Step(1f / 60f);
            Assert.True(cell.IsDangerous);
            // Between two patterns the wave's own attacks go on.
            bool attack = false;
            // Looks for a frame that places new bombs while no pattern is in progress, for up to
            // 600 frames.
            for (int i = 0; i < 600 && !attack; i++) attack = StepForPlacedBombs().Length > 0 && !patterns.IsExperienceStillInProgress();
            Assert.True(attack);
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>Steps one frame; the bombs placed in it.</summary>
        private static BombScript[] StepForPlacedBombs()
        {
            // Takes the active bombs before one 60 fps step. Except then leaves only the bombs
            // that became active during the step.
            BombScript[] before = Object.FindObjectsOfType<BombScript>().Where(b => b.IsActive).ToArray();
            EngineLoop.Step(1f / 60f);
            return Object.FindObjectsOfType<BombScript>().Where(b => b.IsActive).Except(before).ToArray();
        }

        [Fact]
        public void PauseStopsTheBoardAndResumesAfterTheCountdown()
        {
            StartEndless();
            Run.disableDeath = true;
            // Runs 3 s first so the board is scrolling before the pause.
            EngineLoop.Run(3f);
            Tap("pauseButton");
            Assert.True(Run.GamePaused);
            Assert.True(Active("pauseContainer"));
            Assert.False(Active("endlessContainer"));
            Vector3 at = Hero.CurrentCell.transform.position;
            HitAreaScript cell = Hero.CurrentCell;
            // A tap on a cell while paused must not move the hero, and 2 s later the board must
            // not have scrolled.
            Tap("Cell_4_1");
            EngineLoop.Run(2f);
            Assert.Equal(at, Hero.CurrentCell.transform.position);
            Assert.Same(cell, Hero.CurrentCell);

            Tap("resumeButton");
            Assert.False(Active("pauseContainer"));
            Assert.True(Active("endlessContainer"));
            // Resume starts a countdown at "3", and the game stays paused until it ends. After 3 s
            // play resumes, and 1 s later the board has moved again.
            Assert.Equal("3", Find("countdownText").GetComponent<Text>().text);
            Assert.True(Run.GamePaused);
            EngineLoop.Run(3f);
            Assert.False(Run.GamePaused);
            EngineLoop.Run(1f);
            Assert.NotEqual(at, Hero.CurrentCell.transform.position);
        }
    
        [Fact]
        public void ExitFromPauseAsksFirstThenPaysTheRunCoinsAndGemsAndGoesToTheMenus()
        {
            StartEndless();
            Run.disableDeath = true;
            int coins = GameData.currentGameData.CoinsBalance, gems = GameData.currentGameData.GemsBalance;
            // The run's coins show on the HUD at once. The saved balances only change after the
            // run is left with the yes answer.
            Run.IncreaseCoins(7, true, Vector3.zero, Rays.CoinValues.LowValue);
            Run.IncreaseGems(2);
            Assert.Equal("7", Find("endlessCoinsText").GetComponent<Text>().text);
            // Answering no keeps the InGame scene and leaves the game paused.
            Tap("pauseButton", "exitButton", "noButton");
            Assert.Equal("InGame", SceneManager.GetActiveScene().name);
            Assert.True(Run.GamePaused);
            // The answered question leaves the back key to the pause screen, which resumes.
            Input.PressKey(KeyCode.Escape);
            // Four seconds cover the 3 s resume countdown.
            EngineLoop.Run(4f);
            Assert.False(Run.GamePaused);
            Tap("pauseButton", "exitButton", "yesButton");
            // Waits for the Menus scene for up to 5 s, then another 2 s for the main menu state.
            for (int i = 0; i < 10 && SceneManager.GetActiveScene().name != "Menus"; i++) EngineLoop.Run(0.5f);
            EngineLoop.Run(2f);
            Assert.Equal("MainMenuState", MenusController.Instance.CurrentState.GetStateName());
            Assert.Equal(coins + 7, GameData.currentGameData.CoinsBalance);
            Assert.Equal(gems + 2, GameData.currentGameData.GemsBalance);
            // The menu's gem counter already shows the new balance.
            Assert.Equal((gems + 2).ToString(), Find("gemsText").GetComponent<Text>().text);
        }

        [Fact]
        public void BossComesAfterTheThemeDistanceThenTheNextThemeFollows()
        {
            BossController.testingGrassBossLevel = true; // the game's boss test switch: a boss every 5 m
            try
            {
                StartEndless();
                Run.disableDeath = true;
                Assert.Equal(EnvironmentController.EnvironmentState.Grass, EnvironmentController.Instance.GetCurrentState());
                // Waits up to 15 s for the boss battle to begin.
                for (int i = 0; i < 30 && !Run.BossBattleInProgress; i++) EngineLoop.Run(0.5f);
                Assert.True(Run.BossBattleInProgress);
                bool enemies = false;
                // The engine step sits in the loop's increment. The check therefore runs once with
                // no wait, then every half second for up to 10 s.
                for (int i = 0; i < 20 && !enemies; i++, EngineLoop.Run(0.5f)) enemies = Object.FindObjectsOfType<BombScript>().Any(b => b.IsActive && b.IsAnEnemyBomb());
                Assert.True(enemies);
                // Waits up to 60 s for the battle to end.
                for (int i = 0; i < 120 && Run.BossBattleInProgress; i++) EngineLoop.Run(0.5f);
                Assert.False(Run.BossBattleInProgress);
                // The boss pattern's MESSAGE lines show through MessageManager's banner.
                Assert.Equal("Good job!", Find("yellowBanner/yellowMessageText").GetComponent<Text>().text);
                Assert.True(Run.GetCoinsObtained() >= 15);
                // Right after the boss, the state read with true is still grass. The desert floor
                // then appears within 30 s, and the grass floor is gone.
                Assert.Equal(EnvironmentController.EnvironmentState.Grass, EnvironmentController.Instance.GetCurrentState(true));
                for (int i = 0; i < 60 && !Active("FloorDesert"); i++) EngineLoop.Run(0.5f);
                Assert.Equal(EnvironmentController.EnvironmentState.Desert, EnvironmentController.Instance.GetCurrentState(true));
                Assert.True(Active("FloorDesert"));
                Assert.False(Active("FloorGrass"));
                Assert.Empty(EngineLoop.Exceptions);
            }
            finally { BossController.testingGrassBossLevel = false; }
        }

        [Fact]
        public void DistanceMilestonesAndCombosScore()
        {
            StartEndless();
            StillBoard();
            ScoreManager score = ScoreManager.Instance;
            score.Reset();
            // 101 meters at 100 points each, plus a 1000-point bonus for reaching 100 meters:
            // 10100 + 1000 = 11100.
            for (int i = 0; i < 101; i++) score.AddScore(ScoreDataSet.ScoreType.MeterTravelled);
            Assert.Equal(101 * 100 + 1000, score.GetPoints());

            score.Reset();
            // A close one scores 2500 and sets the multiplier to 1.8. A coin worth 100 under that
            // multiplier then scores 100 × 1.8 = 180.
            score.AddScore(ScoreDataSet.ScoreType.CloseOne);
            Assert.Equal(2500, score.GetPoints());
            Assert.Equal(1.8f, score.GetMultiplier());
            score.AddScore(ScoreDataSet.ScoreType.CoinType1);
            Assert.Equal(2500 + 180, score.GetPoints());
            // Within 6 s the combo expires and the multiplier returns to 1.
            EngineLoop.Run(6f);
            Assert.Equal(1f, score.GetMultiplier());
        }
    }
}
