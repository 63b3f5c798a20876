// The host's "Menus" scene: the game's menu objects (the state machine, its nine screens, the managers and popups
// they look up) and the values that the engine's filling cannot guess. Nothing of the game's own logic lives here.
using System;
using System.Linq;
using Characters;
using Monetization;
using Rays;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScenes
    {
        /// <summary>
        /// Kept across builds, so a second BuildMenus reuses the data set and the registered
        /// AudioManager.
        /// </summary>
        private static CharactersDataSet s_characters;

        private static void BuildMenus()
        {
            // Has to run first: SaveLoadManager at the next step takes s_characters, and
            // SocialAudio loads the AudioManager it registers.
            RegisterSharedAssets();

            // Managers that the others read in their Awake come first.
            GameObject managers = new GameObject("Managers");
            Set(managers.AddComponent<SaveLoadManager>(), "_charactersData", s_characters);
            managers.AddComponent<LocalizationManager>();
            managers.AddComponent<BackButtonHandler>();
            managers.AddComponent<GameClock>();
            Set(managers.AddComponent<InventoryController>(), "_localDataFile", Resources.Load<TextAsset>("MonetizationData"));
            // One placeholder icon for each InventoryItemType value, so any item type used as an
            // index stays in range.
            Set(managers.GetComponent<InventoryController>(), "_icons", Placeholders<Sprite>(Enum.GetValues(typeof(InventoryItemType)).Length));
            managers.AddComponent<PurchasesManager>();
            managers.AddComponent<PlayFabPelratra.PlayfabManager>();
            managers.AddComponent<AdManager>();
            managers.AddComponent<DodgeAchievementManager>();
            managers.AddComponent<PushNotificationsController>();

            GameObject canvas = Ui("MenusCanvas", null);
            canvas.AddComponent<Canvas>();
            Ui("BackEndConnector", canvas.transform).AddComponent<BackEndConnector>();
            Ui("LoadingController", canvas.transform).AddComponent<LoadingController>();
            Ui("NotificationPopup", canvas.transform).AddComponent<Canvas>().gameObject.AddComponent<NotificationPopup>();
            Ui("StoreManager", canvas.transform).AddComponent<Canvas>().gameObject.AddComponent<StoreManager>();
            Ui("SocialManager", canvas.transform).AddComponent<SocialManager>();
            Ui("AdWrapper", canvas.transform).AddComponent<AdWrapper>();
            // Challenges must be added before MenusSocial, which looks up
            // ChallengeExactCoinsGrabbed on this object.
            Challenges(Ui("ChallengeManager", canvas.transform).AddComponent<ChallengeManager>());

            GameObject general = Ui("GeneralMenu", canvas.transform);
            GeneralMenu top = general.AddComponent<GeneralMenu>();
            Listen(general.transform, "NavMainMenu", top.OnMainMenuButtonPressed);
            Listen(general.transform, "NavOptions", top.OnOptionsButtonPressed);
            Listen(general.transform, "NavStore", top.OnStoreButtonPressed);
            Listen(general.transform, "NavCharacters", top.OnCharactersButtonPressed);
            Listen(general.transform, "NavWorkshop", top.OnWorkshopButtonPressed);
            Listen(general.transform, "NavLeaderboards", top.OnLeaderboardsButtonPressed);

            Ui("LoadingBackEndScreen", canvas.transform).AddComponent<LoadingBackEndScreen>();
            Ui("MainMenuScreen", canvas.transform).AddComponent<MainMenuScreen>();
            Ui("OptionsScreen", canvas.transform).AddComponent<OptionsScreen>();
            Ui("WorkShopScreen", canvas.transform).AddComponent<WorkShopScreen>();
            Ui("StoreScreen", canvas.transform).AddComponent<StoreScreen>();
            Ui("CharactersScreen", canvas.transform).AddComponent<CharactersScreen>();
            Ui("SquadSelectionScreen", canvas.transform).AddComponent<SquadSelectionScreen>();
            Ui("MissionsScreen", canvas.transform).AddComponent<MissionsScreen>();
            Ui("HeroSelectionScreen", canvas.transform).AddComponent<HeroSelectionScreen>();

            // The parts run after every manager, popup and screen exists, because they find them
            // by name under the canvas.
            MenusBoot(managers, canvas.transform);
            MenusStore(managers, canvas.transform);
            MenusCharacters(managers, canvas.transform);
            MenusSocial(managers, canvas.transform);
            // These keep themselves across scenes, which Unity allows only for root objects.
            foreach (string kept in new[] { "LoadingController", "SocialManager", "ChallengeManager" })
                canvas.transform.Find(kept).SetParent(null, false);

            // Created after every menu object is in place.
            new GameObject("MenusController").AddComponent<MenusController>();
        }

        // Each part of the menus sets, in its own file under host/Menus/, the values its jobs need.
        static partial void MenusBoot(GameObject managers, Transform canvas);
        static partial void MenusStore(GameObject managers, Transform canvas);
        static partial void MenusCharacters(GameObject managers, Transform canvas);
        static partial void MenusSocial(GameObject managers, Transform canvas);

        /// <summary>Prefabs and assets that Resources.Load finds by path.</summary>
        private static void RegisterSharedAssets()
        {
            // Later builds return here and keep the first data set and prefab.
            if (s_characters != null) return;
            s_characters = Assets.Create<CharactersDataSet>("CharactersDataSet");
            using (UnityEngine.EngineLoop.AssetScope())
            {
                GameObject audio = new GameObject("AudioManager");
                Assets.Fill(audio.AddComponent<AudioManager>(), "AudioManager");
                Set(audio.GetComponent<AudioManager>(), "_musicPlayer", audio.AddComponent<AudioSource>());
                UnityEngine.EngineLoop.FillTree(audio);
                Resources.Register("Utils/AudioManager", audio);
            }
        }

        /// <summary>One of each daily challenge, with its type, category and base goal as the inspector holds them.</summary>
        private static void Challenges(ChallengeManager manager)
        {
            var list = new System.Collections.Generic.List<BaseChallenge>();
            // Only BaseChallenge subclasses whose name starts with "Challenge" are used. Sorting
            // by name keeps the list order the same on every build.
            foreach (Type t in typeof(BaseChallenge).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseChallenge)) && t.Name.StartsWith("Challenge")).OrderBy(t => t.Name))
            {
                BaseChallenge.ChallengeType type;
                // The part of the name after "Challenge" must name a ChallengeType; otherwise the
                // full type name must be in ChallengeAliases, or the lookup throws
                // KeyNotFoundException.
                if (!Enum.TryParse(t.Name.Substring("Challenge".Length), out type)) type = ChallengeAliases[t.Name];
                BaseChallenge c = (BaseChallenge)manager.gameObject.AddComponent(t);
                Set(c, "_type", type);
                Set(c, "_category", CategoryOf(t.Name));
                // Only round and cumulative challenges get a base value. Distance is tested before
                // Coins, so a name holding both gets 500; anything else gets 5.
                if (t.IsSubclassOf(typeof(BaseChallengeRound)) || t.IsSubclassOf(typeof(BaseChallengeCumulative)))
                    Set(c, "_baseValue", t.Name.Contains("Distance") ? 500 : t.Name.Contains("Coins") ? 100 : 5);
                list.Add(c);
            }
            Set(manager, "_possibleChallenges", list);
        }

        private static readonly System.Collections.Generic.Dictionary<string, BaseChallenge.ChallengeType> ChallengeAliases =
            new System.Collections.Generic.Dictionary<string, BaseChallenge.ChallengeType>
            {
                { "ChallengeDeathCountCumulative", BaseChallenge.ChallengeType.DeathCounterCumulative },
                { "ChallengeExactCoinsGrabbed", BaseChallenge.ChallengeType.ExactCoinsRound },
                { "ChallengeCoinsInShieldsCumulative", BaseChallenge.ChallengeType.SpendCoinsOnShieldsCumulative },
                { "ChallengeCollectCoinsNoPowerupsRound", BaseChallenge.ChallengeType.CollectCoinsAvoidPowerupsRound },
            };

        private static BaseChallenge.ChallengeCategory CategoryOf(string name)
        {
            // The first match wins, so a name with "Coins" and another word is a Coins challenge;
            // ChallengeCollectCoinsNoPowerupsRound is one.
            if (name.Contains("Coins")) return BaseChallenge.ChallengeCategory.Coins;
            if (name.Contains("CloseOnes")) return BaseChallenge.ChallengeCategory.CloseOnes;
            if (name.Contains("Distance")) return BaseChallenge.ChallengeCategory.Distance;
            if (name.Contains("Grab")) return BaseChallenge.ChallengeCategory.GrabPowerups;
            if (name.Contains("Teleport")) return BaseChallenge.ChallengeCategory.Teleporting;
            if (name.Contains("Merge")) return BaseChallenge.ChallengeCategory.Merging;
            return BaseChallenge.ChallengeCategory.Miscellaneous;
        }

        /// <summary>A button whose inspector listener calls the given method.</summary>
        private static Button Listen(Transform parent, string name, UnityEngine.Events.UnityAction call)
        {
            Button b = Ui(name, parent).AddComponent<Button>();
            b.onClick.AddListener(call);
            return b;
        }

        private static T[] Placeholders<T>(int count) where T : UnityEngine.Object, new()
        {
            // Named after the type and index, e.g. Sprite0 and Sprite1.
            return Enumerable.Range(0, count).Select(i => new T { name = typeof(T).Name + i }).ToArray();
        }
    }
}
