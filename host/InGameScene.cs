// The host's "InGame" scene: the game's run objects and the values filling cannot guess.
using System.Linq;
using Rays;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScenes
    {
        // Layers as the game's project settings name them (LayerMask.NameToLayer).
        public const int PlayerLayer = 8, BombLayer = 10, HitAreaLayer = 12;

        /// <summary>The cell prefab that each row instantiates (INGAME-ELEMENTS sets its spawn prefabs).</summary>
        public static HitAreaScript InGameHitArea { get; private set; }

        /// <summary>
        /// Order matters here: RowPrefab runs before anything else reads InGameHitArea, the two
        /// partial parts then add their values to the scene and the prefabs, and only after that
        /// are the row and cell prefabs filled. If no other file declares a body for InGameElements
        /// or InGameEnd, calling it does nothing.
        /// </summary>
        private static void BuildInGame()
        {
            RegisterSharedAssets();
            RegisterCharacterPrefab();
            GameObject root = new GameObject("InGame");
            // RowPrefab is what sets InGameHitArea, so the parts called later and the fill at the
            // end can rely on it only because it is built this early.
            GameObject rowPrefab = RowPrefab();

            // Singletons that keep themselves across scenes must be roots.
            Set(new GameObject("ScoreManager").AddComponent<ScoreManager>(), "_scoreDataSet", Assets.Create<ScoreDataSet>("ScoreDataSet"));

            // The tag lets Camera.main find this camera.
            GameObject cam = Child("Main Camera", root.transform);
            cam.tag = "MainCamera";
            Set(cam.AddComponent<CameraController>(), "_camera", cam.AddComponent<Camera>());
            // The post-processing behaviour goes on the same object as the Camera, so the effect
            // manager drives the effects of that camera.
            Set(cam.AddComponent<ScreenEffectManager>(), "_cameraPosProcessing", cam.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>());
            Child("EventSystem", root.transform).AddComponent<EventSystem>();

            GameObject managers = Child("Managers", root.transform);
            managers.AddComponent<MatrixData>();
            managers.AddComponent<PoolManager>();
            // There is one pattern file per theme, in the Grass, Desert, Snow, Lava order that the
            // floors, tiles and plane colours also use. Texts yields a null entry for any path
            // that Resources cannot find.
            Set(managers.AddComponent<BossController>(), "_bossFiles", Texts("BombPatterns/BossGrass", "BombPatterns/BossDesert", "BombPatterns/BossSnow", "BombPatterns/BossLava"));
            Set(managers.AddComponent<BombsExperiencesController>(), "_experiences", Texts("BombPatterns/Experience1", "BombPatterns/Experience2", "BombPatterns/Experience3"));
            managers.AddComponent<EnemySpawnLogic>();
            managers.AddComponent<PowerupSpawnLogic>();
            managers.AddComponent<ShieldSpawnLogic>();

            GameObject environment = Child("EnvironmentController", root.transform);
            EnvironmentFloor floor = Child("EnvironmentFloor", environment.transform).AddComponent<EnvironmentFloor>();
            // This makes children FloorGrass, FloorDesert, FloorSnow and FloorLava under the
            // floor, indexed by theme.
            Set(floor, "_floors", new[] { "Grass", "Desert", "Snow", "Lava" }.Select(n => Child("Floor" + n, floor.transform)).ToArray());
            TransitionPlane plane = Child("TransitionPlane", environment.transform).AddComponent<TransitionPlane>();
            Set(plane, "_renderers", new Renderer[] { plane.gameObject.AddComponent<MeshRenderer>() });
            // There is one target colour per theme in the same order, so index 2 (Snow) pairs with
            // white.
            Set(plane, "_targetColors", new[] { Color.green, Color.yellow, Color.white, Color.red });
            Set(environment.AddComponent<EnvironmentController>(), "_enviromentFloor", floor);
            // GetComponent returns the controller that was just added on the line above, so both
            // fields land on the same instance.
            Set(environment.GetComponent<EnvironmentController>(), "_transitionPlane", plane);

            MissionBackgroundManager backgrounds = Child("MissionBackgrounds", root.transform).AddComponent<MissionBackgroundManager>();
            // This builds one MissionGapSection per EnvironmentState value, in the enum's value
            // order. Each section is named from the value's name, such as "MissionBackground" plus
            // the name of the first value. Set's result is what goes into the array.
            Set(backgrounds, "_backgrounds", System.Enum.GetValues(typeof(EnvironmentController.EnvironmentState)).Cast<EnvironmentController.EnvironmentState>()
                .Select(t => Set(Child("MissionBackground" + t, backgrounds.transform).AddComponent<MissiongGapSection>(), "_mode", t)).ToArray());

            GameObject input = Child("InputHandler", root.transform);
            // The mask is 1 << 12 = 4096, so the input handler's hit tests see only the HitArea
            // layer, that is, the board cells.
            Set(input.AddComponent<InputHandler>(), "_moveMask", (LayerMask)(1 << HitAreaLayer));

            MainCharacter character = Character(root.transform);
            IngameUIManager ui = InGameUi();

            GameObject board = Child("Board", root.transform);
            // The manager gets the row prefab to spawn, the Board transform to hold the rows, and
            // the character and UI built above.
            GameManager manager = Child("GameManager", root.transform).AddComponent<GameManager>();
            Set(manager, "_rowPrefab", rowPrefab);
            Set(manager, "_gridContainer", board.transform);
            Set(manager, "_character", character);
            Set(manager, "_ingameUIManager", ui);
            // Passing true includes inactive children, which finds the bar that InGameUi put
            // inside the mission HUD even while that HUD is hidden.
            Set(manager, "_missionProgressBar", ui.GetComponentInChildren<MissionProgressBar>(true));
            // This creates one GameModeData asset per mode, named "GameModeData." plus the mode,
            // for example "GameModeData.Endless". Each asset's data is the TextAsset at
            // "GameModes/" plus the mode.
            Set(manager, "_gameModesData", new[] { GameMode.Endless, GameMode.MissionStarter, GameMode.MissionEasy, GameMode.MissionMedium, GameMode.MissionHard }
                .Select(m => { GameModeData d = Assets.Create<GameModeData>("GameModeData." + m); Set(d, "_data", Resources.Load<TextAsset>("GameModes/" + m)); return d; }).ToArray());

            InGameElements(root);
            InGameEnd(root);
            // The prefabs are complete once every part has set its values.
            EngineLoop.FillTree(rowPrefab);
            // The cell is not a child of the row; the row only references it. Because of that, it
            // needs its own fill, and it comes last so that values the parts set through
            // InGameHitArea are in place.
            EngineLoop.FillTree(InGameHitArea.gameObject);
        }

        // Each part of the run sets, in its own file under host/InGame/, the values its jobs need.
        static partial void InGameElements(GameObject root);
        static partial void InGameEnd(GameObject root);

        /// <summary>
        /// A null parent leaves the object at the scene root. SetParent with false keeps the new
        /// object's local position, rotation and scale at their defaults rather than compensating
        /// for the parent.
        /// </summary>
        private static GameObject Child(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// This returns one entry per path, in the order given.
        /// </summary>
        private static TextAsset[] Texts(params string[] paths) { return paths.Select(p => Resources.Load<TextAsset>(p)).ToArray(); }

        /// <summary>
        /// A row: side walls and cells (HitAreaScript with a cell-sized box collider on the HitArea layer), and the laser.
        /// </summary>
        private static GameObject RowPrefab()
        {
            using (EngineLoop.AssetScope())
            {
                GameObject cell = new GameObject("HitArea");
                cell.layer = HitAreaLayer;
                // The collider is a flat box, one grid element wide and high in X and Z and 0.2
                // thick in Y, for the input ray to hit.
                cell.AddComponent<BoxCollider>().size = new Vector3(GameManager.GRID_ELEMENT_WIDTH, 0.2f, GameManager.GRID_ELEMENT_HEIGHT);
                InGameHitArea = cell.AddComponent<HitAreaScript>();
                cell.AddComponent<CellName>();
                // Cells pass border = false, so their Grass tile gets the randomized grass item.
                // Side walls pass true and get only generic tiles.
                Set(InGameHitArea, "_visualController", Tiles(cell, false));
                GameObject side = new GameObject("SideWall");
                Set(side.AddComponent<HitAreaScript>(), "_visualController", Tiles(side, true));
                // The side wall prefab has nothing else to receive, so it is filled right away.
                // The cell waits until the end of BuildInGame.
                EngineLoop.FillTree(side);

                GameObject row = new GameObject("Row");
                RowHandler handler = row.AddComponent<RowHandler>();
                Set(handler, "_hitAreaPrefab", cell);
                Set(handler, "_sidePrefab", side);
                GameObject laser = Child("Laser", row.transform);
                laser.AddComponent<Animator>();
                Set(handler, "_visualLaserSprite", laser);
                // (1 << 8) | (1 << 10) = 256 + 1024 = 1280, so the laser affects the Player and
                // Bomb layers only.
                Set(handler, "_laserEffectMask", (LayerMask)((1 << PlayerLayer) | (1 << BombLayer)));
                return row;
            }
        }

        /// <summary>A cell's tile controller with one visual per theme (EnvironmentState order), instantiated when first shown.</summary>
        private static VisualTileController Tiles(GameObject cell, bool border)
        {
            VisualTileController tiles = Child("VisualTile", cell.transform).AddComponent<VisualTileController>();
            // This makes four tile objects named "Tile" plus the theme, indexed in the same theme
            // order as the floors.
            Set(tiles, "_visualOptions", new[] { "Grass", "Desert", "Snow", "Lava" }.Select(theme =>
            {
                GameObject go = new GameObject("Tile" + theme);
                // Only a non-border Grass tile gets the grass item with a randomizer whose sprite
                // possibilities list holds the single value 1. Every other tile is generic.
                if (theme == "Grass" && !border)
                {
                    VisualRandomizer looks = Child("visualRandomizer", go.transform).AddComponent<VisualRandomizer>();
                    Set(looks, "_spritePossibilities", new System.Collections.Generic.List<int> { 1 });
                    Set(go.AddComponent<VisualTileItemGrass>(), "_visualRandomizer", looks);
                }
                else go.AddComponent<VisualTileItemGeneric>();
                EngineLoop.FillTree(go);
                return go;
            }).ToArray());
            return tiles;
        }

        /// <summary>The character: MainCharacter with its gear, the model's parent (animated) and the placeholder model.</summary>
        private static MainCharacter Character(Transform parent)
        {
            GameObject go = Child("MainCharacter", parent);
            // Layer 8 is one of the two layers in the row laser's mask, so the laser can hit the
            // character.
            go.layer = PlayerLayer;
            go.tag = "Player";
            MainCharacter character = go.AddComponent<MainCharacter>();
            GameObject visualParent = Child("VisualParent", go.transform);
            Set(character, "_visualCharacterParent", visualParent.transform);
            Set(character, "_visualParentAnimator", visualParent.AddComponent<Animator>());
            Set(character, "_visualCharacter", Child("model", visualParent.transform).AddComponent<Characters.VisualCharacter>());
            Set(character, "_gear", go.AddComponent<CharacterGear>());
            return character;
        }

        /// <summary>The in-game canvas: the endless and mission HUDs with their shield offers, the pause screen and countdown, the keys HUD, the messages.</summary>
        private static IngameUIManager InGameUi()
        {
            // A null parent makes the canvas a scene root.
            GameObject canvas = Ui("IngameCanvas", null);
            canvas.AddComponent<Canvas>();
            IngameUIManager ui = canvas.AddComponent<IngameUIManager>();
            // Set's first argument is evaluated before its value, so the Hud object already exists
            // when Find("Hud") looks it up to add the Animator.
            Set(Ui("Hud", canvas.transform).AddComponent<HudController>(), "_animatorController", canvas.transform.Find("Hud").gameObject.AddComponent<Animator>());

            // Each HUD's counters and pause button sit in the group that its shield offer hides while it is open.
            InGameEndlessScreen endless = Ui("InGameEndlessScreen", canvas.transform).AddComponent<InGameEndlessScreen>();
            Transform endlessBox = Ui("endlessContainer", endless.transform).transform;
            Set(endless, "_container", endlessBox.gameObject);
            Transform endlessHud = Ui("endlessHudElements", endlessBox).transform;
            Set(endless, "_shieldPurchaseHud", ShieldHud("Endless", endlessBox, endlessHud.gameObject));
            // The endless pause button is only hooked to the screen's handler. The mission screen
            // below also stores its own pause button in a field.
            Listen(endlessHud, "pauseButton", endless.OnPauseButtonPressed);
            Set(endless, "_coinsText", Ui("endlessCoinsText", endlessHud).AddComponent<Text>());
            Set(ui, "_inGameEndlessScreen", endless);

            InGameMissionScreen mission = Ui("InGameMissionScreen", canvas.transform).AddComponent<InGameMissionScreen>();
            Transform missionBox = Ui("missionContainer", mission.transform).transform;
            Set(mission, "_container", missionBox.gameObject);
            Transform missionHud = Ui("missionHudElements", missionBox).transform;
            Set(mission, "_shieldPurchaseHud", ShieldHud("Mission", missionBox, missionHud.gameObject));
            Set(mission, "_coinsText", Ui("missionCoinsText", missionHud).AddComponent<Text>());
            // Listen's result is the button, and its object is kept as the mission screen's pause
            // button.
            Set(mission, "_pauseButton", Listen(missionHud, "missionPauseButton", mission.OnPauseButtonPressed).gameObject);
            // The squad strip sits in the mission container next to the HUD group, not in that
            // group.
            Set(mission, "_squadContainer", SquadStrip(missionBox).gameObject);
            // The key progress bar lives inside the mission HUD group, which is why the manager's
            // lookup includes inactive children.
            MissionProgressBar keys = Ui("MissionProgressBar", missionHud).AddComponent<MissionProgressBar>();
            Set(keys, "_fillBar", Ui("missionProgressFill", keys.transform).AddComponent<Image>());
            Set(ui, "_inGameMissionScreen", mission);

            PauseScreen pause = Ui("PauseScreen", canvas.transform).AddComponent<PauseScreen>();
            Set(pause, "_container", Ui("pauseContainer", pause.transform));
            // Each lookup by name finds the single pauseContainer that was created on the line
            // above.
            Listen(pause.transform.Find("pauseContainer"), "resumeButton", pause.OnResumeButtonPressed);
            Listen(pause.transform.Find("pauseContainer"), "exitButton", pause.OnExitButtonPressed);
            Set(pause, "_maxScoreText", Ui("maxScoreText", pause.transform.Find("pauseContainer")).AddComponent<Text>());
            Set(pause, "_challengesScreen", SocialChallengesScreen(pause.transform.Find("pauseContainer"), false));
            Set(pause, "_maxDistanceText", Ui("maxDistanceText", pause.transform.Find("pauseContainer")).AddComponent<Text>());
            Set(ui, "_pauseScreen", pause);

            CountdownPause countdown = Ui("CountdownPause", canvas.transform).AddComponent<CountdownPause>();
            Set(countdown, "_text", Ui("countdownText", countdown.transform).AddComponent<Text>());
            Set(ui, "_countdownPause", countdown);
            Set(ui, "_keysObtainedHud", Ui("KeysObtainedHud", canvas.transform).AddComponent<KeysObtainedHud>());

            // The messages of waves and bomb patterns: plain ones, and the yellow and diamond banners (in BackImages order).
            MessageManager message = Ui("MessageManager", canvas.transform).AddComponent<MessageManager>();
            // The first object StoreParts returns becomes the box that holds the message animator
            // and both banners.
            Transform box = StoreParts(message, message.transform, "_container")[0].transform;
            StoreParts(message, StoreParts(message, box, "_messageAnimator")[0].transform, "_messageText");
            Animator yellow = Ui("yellowBanner", box).AddComponent<Animator>(), diamond = Ui("diamondBanner", box).AddComponent<Animator>();
            StoreParts(message, yellow.transform, "_yellowMessageText");
            StoreParts(message, diamond.transform, "_diamondMessageText");
            Set(message, "_backgroundAnimators", new[] { yellow, diamond });
            return ui;
        }

        /// <summary>The mission HUD's squad strip: one member per squad slot, with a frame per character colour.</summary>
        private static SquadVisualizer SquadStrip(Transform parent)
        {
            SquadVisualizer strip = Ui("SquadVisualizer", parent).AddComponent<SquadVisualizer>();
            Set(strip, "_parentContainer", strip.gameObject);
            // Range(0, 4) gives four members, SquadMember0 to SquadMember3.
            Set(strip, "squadMembers", Enumerable.Range(0, 4).Select(i =>
            {
                SingleSquadMemberVisualization member = Ui("SquadMember" + i, strip.transform).AddComponent<SingleSquadMemberVisualization>();
                Set(member, "_characterImage", Ui("characterImage", member.transform).AddComponent<Image>());
                Set(member, "_frame", Ui("frame", member.transform).AddComponent<Image>());
                // This creates one frame object per CharacterColor name, each named that name plus
                // "Frame", in the enum's name order.
                Set(member, "_colorFrames", System.Enum.GetNames(typeof(Characters.CharacterColor)).Select(c => Ui(c + "Frame", member.transform)).ToArray());
                return member;
            }).ToArray());
            return strip;
        }

        /// <summary>A shield offer: its animator's "Enter" clip ends (after half a second) with an event that the delegate relays.</summary>
        private static ShieldPurchaseHud ShieldHud(string prefix, Transform parent, GameObject hudElements)
        {
            ShieldPurchaseHud hud = Ui(prefix + "ShieldPurchaseHud", parent).AddComponent<ShieldPurchaseHud>();
            Set(hud, "_hudElements", hudElements);
            Set(hud, "_gemsCounter", Ui(prefix + "ShieldGemsText", hud.transform).AddComponent<Text>());
            Set(hud, "_fillBar", Ui(prefix + "ShieldTimeBar", hud.transform).AddComponent<Image>());
            Animator animator = hud.gameObject.AddComponent<Animator>();
            animator.AddEvent("Enter", 0.5f, "FireEvent");
            Set(hud, "_shieldHudAnimator", animator);
            // The delegate is on the same object as the animator, so that animator's clip event
            // reaches it.
            Set(hud, "_finishedEnteringDelegate", hud.gameObject.AddComponent<AnimationEventDelegate>());
            Set(hud, "_container", Ui(prefix + "ShieldContainer", hud.transform));
            Set(hud, "_layoutParent", Ui(prefix + "ShieldButtons", hud.transform).GetComponent<RectTransform>());
            using (EngineLoop.AssetScope())
            {
                // The button is built with no parent inside an asset scope, so it serves as a
                // prefab rather than a scene object.
                GameObject button = Ui("ShieldPurchaseButton", null);
                Set(button.AddComponent<ShieldPurchaseHudButton>(), "_buttonElement", button.AddComponent<Button>());
                InspectorCall call = button.AddComponent<InspectorCall>();
                // Using nameof makes the strings follow any rename of the class or its handler.
                // Each clone's button then calls OnButtonPress on that clone's own
                // ShieldPurchaseHudButton.
                call.component = nameof(ShieldPurchaseHudButton);
                call.method = nameof(ShieldPurchaseHudButton.OnButtonPress);
                // For example, an endless clone that is its parent's first child is named
                // "EndlessBuyShields1", because the index is zero-based plus one.
                call.numberedName = prefix + "BuyShields";
                EngineLoop.FillTree(button);
                Set(hud, "_shieldPurchaseButtonPrefab", button);
            }
            return hud;
        }
    }
}
