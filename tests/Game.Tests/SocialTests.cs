/*
 * Tests the menu-side systems after the game has booted: challenges, achievements, leaderboards,
 * account linking, notifications and audio volumes. The constructor gives every test 10 s of
 * engine time so the menus are up. Tests that need saved state write PlayerPrefs, call Restart and
 * wait another 10 s, so the values are read back as on a new launch. Game events go straight
 * through Messenger.Broadcast, and taps go through Host.Player by object name.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Rays;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Challenges, achievements, leaderboards, social sign-in, notifications and audio in the menus.</summary>
    public class SocialTests : GameRun
    {
        public SocialTests() { EngineLoop.Run(10f); }

        /// <summary>
        /// Broadcasts a parameterless event the given number of times, once by default.
        /// </summary>
        private static void Send(DodgeEventType e, int times = 1) { for (int i = 0; i < times; i++) Messenger.Broadcast(e); }

        /// <summary>Starts again with these three challenges in the slots, as a saved game holds them.</summary>
        private void WithChallenges(params string[] types)
        {
            // Needs at least three types. Slot keys are numbered 1 to 3.
            for (int i = 0; i < 3; i++) PlayerPrefs.SetString("Challenge_Slot_" + (i + 1), types[i]);
            Restart();
            EngineLoop.Run(10f);
        }

        private static string Text(string name) { return Find(name).GetComponent<Text>().text; }

        [Fact]
        public void ChallengesCountEventsPayTheSetOnceAndRefreshAfterADay()
        {
            // The three active challenges belong to three different categories.
            Assert.Equal(3, ChallengeManager.Instance.ActiveChallenges.Select(c => c.GetChallengeCategory()).Distinct().Count());
            WithChallenges("CloseOnesRound", "GrabPowerupsRound", "TeleportRound");
            Host.Player.Tap("challengesButton");
            Assert.Equal("Get 5 close ones in one run.", Text("challengeText1"));
            Assert.False(Find("redeemRewardButton").GetComponent<Button>().interactable);

            // StartGame begins a round. Five close ones and five power-ups complete the first two
            // challenges, and four teleports leave the third one short.
            Send(DodgeEventType.StartGame);
            Send(DodgeEventType.NearDeathExperience, 5);
            Send(DodgeEventType.GrabbedPowerup, 5);
            Send(DodgeEventType.Teleported, 4);
            Assert.Equal(new[] { true, true, false }, ChallengeManager.Instance.CompletedChallenges);
            // The fifth teleport completes the set. A tenth of a second lets the screen react
            // before the redeem taps.
            Send(DodgeEventType.Teleported);
            EngineLoop.Run(0.1f);
            int gems = GameData.currentGameData.GemsBalance;
            // The reward button is tapped twice, but the set pays 10 gems only once.
            Host.Player.Tap("redeemRewardButton");
            Host.Player.Tap("redeemRewardButton");
            Assert.Equal(gems + 10, GameData.currentGameData.GemsBalance);
            // The first set is followed by a new one at once, one level up for the challenges just done.
            Assert.Equal(1, PlayerPrefs.GetInt("Mission_Set_Number"));
            Assert.Equal(1, PlayerPrefs.GetInt("Challenge_Level_CloseOnesRound"));
            Assert.DoesNotContain(ChallengeManager.Instance.ActiveChallenges, c => c.GetChallengeType() == BaseChallenge.ChallengeType.CloseOnesRound);

            // The next set pays coins and waits a day, with a reminder.
            WithChallenges("PushByBorderRound", "GrabShieldPowerupsRound", "CloseOnesCumulative");
            Send(DodgeEventType.StartGame);
            Send(DodgeEventType.PushedByBorder, 5);
            Send(DodgeEventType.GrabbedShieldPowerup, 5);
            Send(DodgeEventType.NearDeathExperience, 5);
            int coins = GameData.currentGameData.CoinsBalance;
            Host.Player.Tap("challengesButton");
            Host.Player.Tap("redeemRewardButton");
            Assert.Equal(coins + 110, GameData.currentGameData.CoinsBalance);
            // The screen shows its waiting side, and a reminder with id -2 is scheduled about 24
            // hours ahead.
            Assert.True(Find("waitingSide").activeSelf);
            NotificationParams reminder = NotificationManager.Scheduled.Single(n => n.Id == -2);
            Assert.InRange(reminder.Delay.TotalHours, 23.9, 24);

            // Stores the next-set date, as DateTime.ToBinary, one minute in the past. After the
            // restart the wait is over, and set 2 begins without awaiting a refresh.
            PlayerPrefs.SetString("Challenge_Next_Set_Date", DateTime.Now.AddMinutes(-1).ToBinary().ToString());
            Restart();
            EngineLoop.Run(10f);
            Assert.Equal(2, PlayerPrefs.GetInt("Mission_Set_Number"));
            Assert.False(ChallengeManager.Instance.AwaitingRefresh());
        }

        [Fact]
        public void AchievementsCountEventsAndAReportLeftPendingIsSentOnceSignedIn()
        {
            // A pending achievement report stays saved at 1 while no player is signed in.
            const string pending = "ACHIEVEMENT_PENDING_VALUE_CLOSECLOSEONES";
            PlayerPrefs.SetInt(pending, 1);
            Restart();
            EngineLoop.Run(10f);
            Assert.Equal(1, PlayerPrefs.GetInt(pending));

            // One run with five close ones and 120 meters travelled updates the saved achievement
            // progress.
            Send(DodgeEventType.StartGame);
            Send(DodgeEventType.NearDeathExperience, 5);
            Messenger.Broadcast(DodgeEventType.TraveledDistance, 120f, Characters.CharacterType.Common);
            Send(DodgeEventType.EndGame);
            Assert.Equal(1, PlayerPrefs.GetInt("CompleteThirtyChallenges_Achievement"));
            Assert.Equal(120f, PlayerPrefs.GetFloat("TRAVEL_A_LOT_ACHIEVEMENT"));

            // Opening achievements signs the player in and turns on the social backend. After a
            // restart the pending report is sent and its saved value drops to 0.
            Host.Player.Tap("achievementsButton");
            Assert.True(Social.localUser.authenticated);
            Assert.True(GameData.currentGameData.UsingSocialBackend);
            Restart();
            EngineLoop.Run(10f);
            Assert.Equal(0, PlayerPrefs.GetInt(pending));
        }

        private static string[] Rows()
        {
            // Builds one "rank score" string for each leaderboard line on screen.
            return UnityEngine.Object.FindObjectsOfType<LeaderboardLine>().Select(l => l.transform.Find("rankText").GetComponent<Text>().text + " " + l.transform.Find("scoreText").GetComponent<Text>().text).ToArray();
        }

        [Fact]
        public void LeaderboardsShowTheSubmittedScoresGlobalRegionalAndFriends()
        {
            // Submits a best score of 1200 and a best distance of 300, then waits 3 s so the
            // leaderboards hold them.
            GameData.currentGameData.LastScore = GameData.currentGameData.MaxScore = 1200;
            GameData.currentGameData.LastDistance = GameData.currentGameData.MaxDistance = 300;
            SocialManager.Instance.SubmitAllScores();
            EngineLoop.Run(3f);

            Host.Player.Tap("leaderboardsButton");
            Assert.Equal("Score", Text("title"));
            // The score shows with a thousands separator: 1200 becomes "1,200".
            Assert.Equal(new[] { "1 1,200" }, Rows());
            Host.Player.Tap("longestDistanceToggle");
            Assert.Equal("Distance", Text("title"));
            Assert.Equal(new[] { "1 300" }, Rows());
            Host.Player.Tap("regionalButton");
            Assert.Equal(new[] { "1 300" }, Rows());

            // Friends need a linked Facebook account first.
            Host.Player.Tap("friendsButton");
            Assert.Empty(Rows());
            Host.Player.Tap("connectButton");
            Assert.True(GameData.currentGameData.LinkedToFacebook);
            Assert.Equal(new[] { "1 300" }, Rows());
            Host.Player.Tap("leaderboardsCloseButton");
            // Find returns null once the leaderboards screen is closed.
            Assert.Null(Find("LeaderboardsScreen"));
        }

        [Fact]
        public void FacebookConnectLinksTheAccountAndTheHeaderShowsItsName()
        {
            // Linking sets the display name to "Local Player", while the header shows "Local".
            Host.Player.Tap("facebookButton");
            EngineLoop.Run(1f);
            Assert.True(GameData.currentGameData.LinkedToFacebook);
            Assert.Equal("Local Player", GameData.currentGameData.DisplayName);
            Assert.Equal("Local", Find("FacebookHeader").transform.Find("userName").GetComponent<Text>().text);

            // After a restart the login is still active and the header shows the same name.
            Restart();
            EngineLoop.Run(10f);
            Assert.True(Facebook.Unity.FB.IsLoggedIn);
            Assert.Equal("Local", Find("FacebookHeader").transform.Find("userName").GetComponent<Text>().text);
            // Once linked, the button only opens the page.
            Host.Player.Tap("facebookButton");
            Assert.True(GameData.currentGameData.LinkedToFacebook);
        }

        [Fact]
        public void PushRegistrationAsksFirstAndOpeningANotificationRedirects()
        {
            // A workbench that starts working asks for notifications on the next workshop visit.
            GameData.currentGameData.CompleteOnboardingSequence();
            WorkShopMenuState.pendingNotificationRequest = true;
            Host.Player.Tap("workbenchesButton");
            EngineLoop.Run(1f);
            // Answering no leaves native notifications unregistered. The flag is set again so the
            // question is asked on the next visit.
            Host.Player.Tap("noButton");
            Assert.False(GameData.currentGameData.RegisterNativeNotications);
            Host.Player.Tap("NavMainMenu");
            EngineLoop.Run(1f);
            WorkShopMenuState.pendingNotificationRequest = true;
            Host.Player.Tap("workbenchesButton");
            EngineLoop.Run(1f);
            // Answering yes registers the device. Its token must appear in the JSON file under
            // DataPath.
            Host.Player.Tap("yesButton");
            Assert.True(GameData.currentGameData.RegisteredForPlayfabNotification);
            Assert.Contains(GameData.currentGameData.NotificationsDeviceToken, System.IO.File.ReadAllText(System.IO.Path.Combine(DataPath, "PlayFabStandIn.json")));

            Host.Player.Tap("NavMainMenu");
            EngineLoop.Run(1f);
            // Schedules a challenge notification and starts a workbench, so two notifications
            // exist to be opened.
            ChallengeManager.Instance.CreateNotification(60);
            GameData.currentGameData.Workbenches[0].StartWorking("rc1");
            try
            {
                // Opening id 7 returns false. Id -2 opens the challenges screen, and id 0 leads to
                // the workshop state.
                Assert.False(Host.Player.OpenNotification(7));
                Assert.True(Host.Player.OpenNotification(-2));
                EngineLoop.Run(0.5f);
                Assert.NotNull(Find("challengesCloseButton"));
                Host.Player.Tap("challengesCloseButton");
                Assert.True(Host.Player.OpenNotification(0));
                EngineLoop.Run(1f);
                Assert.Equal("WorkShopMenuState", MenusController.Instance.CurrentState.GetStateName());
            }
            finally { NotificationManager.Callback = null; }
        }

        private static AudioSource Playing(string clip)
        {
            // Single requires exactly one playing source with that clip, so a second copy of a
            // sound also fails the test.
            return AudioManager.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying && s.clip != null && s.clip.name == clip);
        }

        [Fact]
        public void MenuMusicAndButtonEffectsPlayAtTheSavedVolumes()
        {
            // At the start, menu music plays at volume 1 and button effects at 0.7.
            Assert.Equal(1f, Playing("mainMenuMusic").volume);
            Host.Player.Tap("NavOptions");
            Assert.Equal(0.7f, Playing("MainMenuButtonPressed").volume);

            // Sets both sliders directly, then taps the effects slider to play a sample sound at
            // the new effects volume. The music source follows its slider at once.
            Find("musicSlider").GetComponent<Slider>().value = 0.4f;
            Find("soundEffectsSlider").GetComponent<Slider>().value = 0.5f;
            Host.Player.Tap("soundEffectsSlider");
            Assert.Equal(0.5f, Playing("CharacterMoved").volume);
            Assert.Equal(0.4f, Playing("mainMenuMusic").volume);

            // After a restart the saved volumes are applied again to the menu music and button
            // sounds.
            Restart();
            EngineLoop.Run(10f);
            Assert.Equal(0.4f, Playing("mainMenuMusic").volume);
            Host.Player.Tap("NavOptions");
            Assert.Equal(0.5f, Playing("MainMenuButtonPressed").volume);
        }
    }
}
