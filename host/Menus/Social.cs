// The "Menus" scene's values for the challenges, achievements, leaderboards, social sign-in, notifications and audio
// jobs: what the scene and its prefabs hold in the editor. Nothing of the game's own logic lives here.
using System;
using System.Collections.Generic;
using Rays;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScenes
    {
        /// <summary>
        /// The canvas children are looked up by name, and Find returns null for a missing one, so
        /// the GetComponent call after it would throw; the steps run in order: challenges, loading
        /// overlay, achievements, leaderboards, the Facebook header, then audio.
        /// </summary>
        static partial void MenusSocial(GameObject managers, Transform canvas)
        {
            ChallengeManager challenges = canvas.Find("ChallengeManager").GetComponent<ChallengeManager>();
            // The exact-coins challenge is read from the manager's own GameObject, not a child, so
            // it has to sit beside the ChallengeManager.
            Set(challenges.GetComponent<ChallengeExactCoinsGrabbed>(), "_baseCoins", 20);
            // The challenges popup, hidden until shown, and the loading overlay's challenges layout.
            Set(challenges, "_challengesScreen", SocialChallengesScreen(challenges.transform, true));
            LoadingController loading = canvas.Find("LoadingController").GetComponent<LoadingController>();
            // The overlay's container is made only when the scene left the field unassigned, and
            // its message text and regular layout are made with it; a scene that already holds a
            // container keeps all three of its own.
            GameObject container = SocialGet<GameObject>(loading, "_container");
            if (container == null)
            {
                Set(loading, "_container", container = Ui("container", loading.transform));
                Set(loading, "_messageText", Ui("messageText", container.transform).AddComponent<Text>());
                Set(loading, "_regularLayout", Ui("regularLayout", container.transform));
            }
            // SocialGet turns a Unity fake-null into a real null, which is what lets ?? fall back
            // to making the layout here; ?? alone would not use Unity's overloaded null check.
            GameObject layout = SocialGet<GameObject>(loading, "_challengesLayout") ?? Ui("challengesLayout", container.transform);
            Set(loading, "_challengesLayout", layout);
            // This second challenges screen is built with popup false, so it stays active and gets
            // no close button.
            Set(loading, "_challengesScreen", SocialChallengesScreen(layout.transform, false));

            SocialAchievements(managers);
            SocialLeaderboards(canvas.Find("SocialManager").GetComponent<SocialManager>());
            // The main menu's header with the linked Facebook name and picture.
            Ui("FacebookHeader", canvas.Find("MainMenuScreen")).AddComponent<FacebookHeaderComponent>();
            SocialAudio();
        }

        /// <summary>A serialized field's value (null while unassigned), at any access level, declared on the type or a base.</summary>
        private static T SocialGet<T>(object target, string field) where T : class
        {
            // Walks from the runtime type up through each base until null, so a private field
            // declared on a base class is still found; DeclaredOnly keeps each step to one type's
            // own fields, and the first declaring type wins.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                // An unassigned or destroyed Unity object only compares equal to null through
                // Unity's overloaded ==, so it is returned as a real null here; a value of the
                // wrong type makes the cast throw InvalidCastException.
                if (f != null) return f.GetValue(target) is UnityEngine.Object o && o == null ? null : (T)f.GetValue(target);
            }
            // Reached when no type in the chain declares the name, so a renamed field fails at
            // once instead of reading as unassigned.
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>A ChallengesScreen with its three challenge rows (check mark and text each).</summary>
        private static ChallengesScreen SocialChallengesScreen(Transform parent, bool popup)
        {
            // Builds ChallengesScreen, then challengeSide, then three rows; child names count from
            // 1 while the arrays count from 0, so index 0 holds check1 and challengeText1.
            GameObject go = Ui("ChallengesScreen", parent);
            ChallengesScreen screen = go.AddComponent<ChallengesScreen>();
            GameObject side = Ui("challengeSide", go.transform);
            Set(screen, "_challengeSide", side);
            GameObject[] checks = new GameObject[3];
            Text[] texts = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject row = Ui("challenge" + (i + 1), side.transform);
                checks[i] = Ui("check" + (i + 1), row.transform);
                texts[i] = Ui("challengeText" + (i + 1), row.transform).AddComponent<Text>();
            }
            // Both arrays are filled in the same loop, so index i of the check marks and of the
            // texts always belongs to the same row.
            Set(screen, "_missionCheckImages", checks);
            Set(screen, "_missionTexts", texts);
            // Only the popup copy gets a close button wired to HideScreen and starts inactive.
            if (popup)
            {
                Listen(go.transform, "challengesCloseButton", screen.HideScreen);
                go.SetActive(false);
            }
            return screen;
        }

        /// <summary>One of each achievement under the DodgeAchievementManager, with the type and inspector values it needs.</summary>
        private static void SocialAchievements(GameObject managers)
        {
            GameObject root = Ui("Achievements", managers.transform);
            // Names each child after its achievement type; Set hands back the component it was
            // given, so the calls below can set a second field on the same object.
            T Add<T>(BaseAchievement.AchievementType type) where T : BaseAchievement
            {
                return Set(Ui(type.ToString(), root.transform).AddComponent<T>(), "_achievementType", type);
            }
            // These three share one class and differ only by the event they track; each
            // achievement type appears once, so each child name is unique.
            Set(Add<SimpleAchievement>(BaseAchievement.AchievementType.MergedFourSame), "_trackedEvent", DodgeEventType.MergedFourSame);
            Set(Add<SimpleAchievement>(BaseAchievement.AchievementType.FirstUnboxing), "_trackedEvent", DodgeEventType.ReceivedNewPelratra);
            Set(Add<SimpleAchievement>(BaseAchievement.AchievementType.CompleteStarterMission), "_trackedEvent", DodgeEventType.WonMission);
            Add<SingedByThreeAchievement>(BaseAchievement.AchievementType.SingedByThree);
            Add<CloseCloseOnesAchievement>(BaseAchievement.AchievementType.CloseCloseOnes);
            Add<AllPowerUpsSingleRunAchievement>(BaseAchievement.AchievementType.AllPowerupsSingleRun);
            // Five achievements of one class, told apart by _typeChecking: Common, Rare, Epic,
            // Legendary and Master, one each.
            Set(Add<AllPelratraPerTypeAchievement>(BaseAchievement.AchievementType.AllCommonPelratra), "_typeChecking", Characters.CharacterType.Common);
            Set(Add<AllPelratraPerTypeAchievement>(BaseAchievement.AchievementType.AllRarePelratra), "_typeChecking", Characters.CharacterType.Rare);
            Set(Add<AllPelratraPerTypeAchievement>(BaseAchievement.AchievementType.AllEpicPelratra), "_typeChecking", Characters.CharacterType.Epic);
            Set(Add<AllPelratraPerTypeAchievement>(BaseAchievement.AchievementType.AllLegendaryPelratra), "_typeChecking", Characters.CharacterType.Legendary);
            Set(Add<AllPelratraPerTypeAchievement>(BaseAchievement.AchievementType.UnboxMaster), "_typeChecking", Characters.CharacterType.Master);
            Add<AllPelratraAchievement>(BaseAchievement.AchievementType.AllPelratra);
            Add<TravelALotAchievement>(BaseAchievement.AchievementType.TravelALot);
            Add<WinTenMissionsPerDifficultyAchievement>(BaseAchievement.AchievementType.WinTenMissionsPerDifficulty);
            Add<CompleteThirtyChallengesAchievement>(BaseAchievement.AchievementType.CompleteThirtyChallenges);
            Add<CompleteHardNoShieldsNoContinueAchievement>(BaseAchievement.AchievementType.CompleteHardNoShieldsNoContinue);
            // The easy, medium and hard achievements differ by _trackedMode; the starter mission's
            // achievement is the WonMission one above.
            Set(Add<WinMissionDifficultyAchievement>(BaseAchievement.AchievementType.CompleteEasyMission), "_trackedMode", GameMode.MissionEasy);
            Set(Add<WinMissionDifficultyAchievement>(BaseAchievement.AchievementType.CompleteMediumMission), "_trackedMode", GameMode.MissionMedium);
            Set(Add<WinMissionDifficultyAchievement>(BaseAchievement.AchievementType.CompleteHardMission), "_trackedMode", GameMode.MissionHard);
        }

        /// <summary>The leaderboards panel inside the SocialManager's container: tabs, categories, and two grids of rows.</summary>
        private static void SocialLeaderboards(SocialManager social)
        {
            // A new container is made on each call and overwrites whatever _container held.
            GameObject container = Ui("container", social.transform);
            Set(social, "_container", container);
            GameObject go = Ui("LeaderboardsScreen", container.transform);
            LeaderboardsScreen screen = go.AddComponent<LeaderboardsScreen>();
            Set(social, "_leaderboardComponent", screen);
            GameObject title = Ui("title", go.transform);
            title.AddComponent<Text>();
            // Text is added before the LocalizedText and read back through GetComponent, so _title
            // receives the Text, not the LocalizedText.
            Set(screen, "_title", Set(title.AddComponent<LocalizedText>(), "_textKey", "LEADERBOARDS_TITLE_KEY").GetComponent<Text>());
            Listen(go.transform, "leaderboardsCloseButton", screen.OnCloseButtonPressed);
            Listen(go.transform, "nativeLeaderboardsButton", screen.ShowNativeLeaderboards);
            GameObject list = Ui("leaderbordComponent", go.transform);
            LeaderboardComponent component = list.AddComponent<LeaderboardComponent>();
            Set(screen, "_leaderbordComponent", component);
            GameObject loadingText = Ui("loadingText", list.transform);
            loadingText.AddComponent<Text>();
            // This field has no leading underscore and takes the LocalizedText itself, unlike
            // _title above.
            Set(component, "loadingText", Set(loadingText.AddComponent<LocalizedText>(), "_textKey", "LOADING_LEADERBOARDS"));
            // Both grids are built by SocialGrid with the same single template row.
            Set(component, "_grid", SocialGrid("grid", list.transform));
            Set(component, "_gridMe", SocialGrid("gridMe", list.transform));
        }

        /// <summary>
        /// Each grid gets one LeaderboardLine child as its _lineTempoCopy, holding two placeholder
        /// background sprites.
        /// </summary>
        private static LeaderboardGrid SocialGrid(string name, Transform parent)
        {
            GameObject go = Ui(name, parent);
            LeaderboardGrid grid = go.AddComponent<LeaderboardGrid>();
            LeaderboardLine line = Ui("line", go.transform).AddComponent<LeaderboardLine>();
            Set(line, "_backgroundSprites", Placeholders<Sprite>(2));
            Set(grid, "_lineTempoCopy", line);
            return grid;
        }

        /// <summary>The AudioManager prefab's clips (one a sound type, one second long) and its looping music player.</summary>
        private static void SocialAudio()
        {
            AudioManager audio = Resources.Load<GameObject>("Utils/AudioManager").GetComponent<AudioManager>();
            // Only elements with an empty clip list get a clip, named after the element's type and
            // one second long, so elements that already have clips keep them.
            foreach (AudioElement element in SocialGet<List<AudioElement>>(audio, "_audioElements"))
                if (element.possibleAudios.Count == 0) element.possibleAudios.Add(new AudioClip { name = element.type.ToString(), length = 1f });
            // SocialGet throws if the field is undeclared and returns null if unassigned, in which
            // case setting loop would throw.
            SocialGet<AudioSource>(audio, "_musicPlayer").loop = true;
        }
    }
}
