// The "Menus" scene's characters, merge, workshop, missions, squad and hero parts: the objects their screens hold
// and the values that the engine's filling cannot guess. Nothing of the game's own logic lives here.
using System;
using System.Linq;
using System.Reflection;
using Characters;
using Monetization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScenes
    {
        static partial void MenusCharacters(GameObject managers, Transform canvas)
        {
            RegisterCharacterPrefab();
            Workshop(canvas.Find("WorkShopScreen"));
            CharactersScreen(canvas.Find("CharactersScreen"));
            Transform dice = MergeDice();
            CharacterPopups(canvas);
            Missions(canvas.Find("MissionsScreen"), canvas);
            Squad(canvas.Find("SquadSelectionScreen"));
            Hero(canvas.Find("HeroSelectionScreen"));
            foreach (string part in new[] { "WorkShopScreen", "CharactersScreen", "MissionsScreen", "SquadSelectionScreen", "HeroSelectionScreen",
                "MergeEncouragePopup", "NotEnoughCoinsMissionPopup" })
                OwnParts(canvas.Find(part));
            OwnParts(dice);
            // The main menu's progress card is its own loader, not one of the missions screen's cards.
            MainMenuScreen menu = canvas.Find("MainMenuScreen").GetComponent<MainMenuScreen>();
            if (menu.MissionFiller == null) Set(menu, "_missionFiller", Ui("missionFiller", menu.ContentPanel != null ? menu.ContentPanel.transform : menu.transform).AddComponent<MissionLoader>());
        }

        /// <summary>The workshop: the bench view and four bench buttons (bench 0 owned, the others bought in order).</summary>
        private static void Workshop(Transform screen)
        {
            Content(screen, content =>
            {
                GameObject benchGo = Ui("WorkBench", content);
                WorkBench bench = benchGo.AddComponent<WorkBench>();
                Set(screen.GetComponent<WorkShopScreen>(), "_workbench", bench);
                // The timer and the speed-up buttons sit in the part that an empty bench hides.
                GameObject active = Ui("activeObject", benchGo.transform);
                Set(bench, "_activeObject", active);
                GameObject timer = Ui("timerObject", active.transform);
                Set(bench, "_timerObject", timer);
                Set(bench, "_timer", Ui("timer", timer.transform).AddComponent<TextTimer>());
                Set(bench, "_speedUpAdButton", Btn("speedUpAdButton", active.transform));
                ItemButtomWithTime accelerate = Btn("accelerateButton", active.transform).gameObject.AddComponent<ItemButtomWithTime>();
                Set(accelerate, "_skuReference", SkuItemType.Accelerate);
                Set(bench, "_accelerateButton", accelerate);
                Set(bench, "_magicCube", MagicCubeObject("benchCube", benchGo.transform));
                Set(bench, "_rarityBadges", Children("rarityBadge", benchGo.transform, Enum.GetValues(typeof(CharacterType)).Length));
                Set(bench, "_mergeButton", Btn("benchMergeButton", benchGo.transform));
                Set(bench, "_dashButton", Btn("benchDashButton", benchGo.transform));
                Set(bench, "_connectToBackEndButton", Btn("benchConnectButton", benchGo.transform).gameObject.AddComponent<ConnectToBackendButton>());
                for (int i = 0; i < InventoryController.NUMBER_WORKBENCHES; i++)
                {
                    GameObject b = Ui("WorkBenchButton" + i, content);
                    WorkBenchButton wb = b.AddComponent<WorkBenchButton>();
                    Set(wb, "_selectButton", Btn("Bench" + i, b.transform).gameObject.AddComponent<WorkBenchCube>());
                    ItemButtom buy = Btn("UnlockBench" + i, b.transform).gameObject.AddComponent<ItemButtom>();
                    Set(buy, "_skuReference", i == 0 ? SkuItemType.None : SkuItemType.Workbench1 + (i - 1));
                    Set(buy, "_costType", InventoryItemType.Gems);
                    Set(wb, "_buyButton", buy);
                }
            });
        }

        private static GameObject[] Children(string prefix, Transform parent, int count)
        {
            return Enumerable.Range(0, count).Select(i => Ui(prefix + i, parent)).ToArray();
        }

        /// <summary>A chest model: one child per rarity, named after it, each with its Animator.</summary>
        public static MagicCube MagicCubeObject(string name, Transform parent)
        {
            GameObject cube = new GameObject(name);
            cube.transform.SetParent(parent, false);
            Set(cube.AddComponent<MagicCube>(), "_chestsOptions", Enum.GetNames(typeof(CharacterType)).Select(n =>
            {
                GameObject chest = new GameObject(n, typeof(Animator));
                chest.transform.SetParent(cube.transform, false);
                return chest;
            }).ToArray());
            return cube.GetComponent<MagicCube>();
        }

        /// <summary>Characters and merge: the tree of all characters (a button per id) and the four-slot merge panel.</summary>
        private static void CharactersScreen(Transform screen)
        {
            Content(screen, content =>
            {
                GameObject tree = Ui("TreeCharactersGrid", content);
                Set(screen.GetComponent<CharactersScreen>(), "_treeView", tree.AddComponent<TreeCharactersGrid>());
                foreach (CharacterData c in s_characters.characters)
                {
                    TreeCharacterButton b = Ui(c.id, tree.transform).AddComponent<TreeCharacterButton>();
                    // The scene's pointer-up trigger on each button.
                    b.gameObject.AddComponent<Button>().onClick.AddListener(() => b.OnPointerUp(new PointerEventData(EventSystem.current)));
                }
                GameObject panel = Ui("MergePanel", content);
                MergePanel merge = panel.AddComponent<MergePanel>();
                Set(screen.GetComponent<CharactersScreen>(), "_mergingPanel", merge);
                Set(merge, "_mergeButtons", Enumerable.Range(0, 4).Select(i => Ui("MergeSlot" + i, panel.transform).AddComponent<MergeButton>()).ToArray());
                Set(merge, "_mergeButton", Btn("mergeCharactersButton", panel.transform));
                Set(merge, "_rouletteVisualization", Roulette(panel.transform));
            });
        }

        /// <summary>The roulette view of a merge (used when the panel's useDiceVisualization is off): wheel, lights, slots.</summary>
        private static RouletteVisualization Roulette(Transform parent)
        {
            GameObject go = Ui("RouletteVisualization", parent);
            RouletteVisualization roulette = go.AddComponent<RouletteVisualization>();
            GameObject container = Ui("container", go.transform);
            Set(roulette, "_container", container);
            Set(roulette, "_mergeButtonsRoulette", Enumerable.Range(0, 4).Select(i => Ui("RouletteSlot" + i, container.transform).AddComponent<MergeButton>()).ToArray());
            Set(Ui("wheel", container.transform).AddComponent<RouletteScript>(), "_spinningCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
            Set(roulette, "_rouletteScript", container.GetComponentInChildren<RouletteScript>());
            RouletteLightManager lights = Ui("lights", container.transform).AddComponent<RouletteLightManager>();
            Set(lights, "_lightsAnimators", Enumerable.Range(0, 4).Select(i => Ui("light" + i, lights.transform).AddComponent<Animator>()).ToArray());
            Set(roulette, "_lightManager", lights);
            return roulette;
        }

        /// <summary>
        /// The merge dice view (its own camera, hidden until a merge): a die of six textured sides thrown by the roll
        /// button, the result frames, the chest of the result and the coin and gem bonus pool templates.
        /// </summary>
        private static Transform MergeDice()
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            GameObject root = new GameObject("MergeDice");
            MergeDiceLogic dice = root.AddComponent<MergeDiceLogic>();
            GameObject container = new GameObject("container");
            container.transform.SetParent(root.transform, false);
            Set(dice, "_container", container);
            GameObject die = new GameObject("dice", typeof(Rigidbody));
            die.transform.SetParent(container.transform, false);
            DiceElement element = die.AddComponent<DiceElement>();
            Set(element, "_rigidbody", die.GetComponent<Rigidbody>());
            Set(element, "_diceBorder", Part("diceBorder", die.transform));
            Set(element, "_diceSides", Enumerable.Range(0, 6).Select(i => Part("diceSide" + i, die.transform)).ToArray());
            Set(dice, "_diceGO", die);
            Set(dice, "_diceLogic", element);
            Set(dice, "_colorFrameObject", Part("colorFrame", container.transform));
            Set(dice, "_rarityFrameObject", Part("rarityFrame", container.transform));
            Set(dice, "_colorTextures", Placeholders<Texture2D>(Enum.GetValues(typeof(CharacterColor)).Length));
            Set(dice, "_rarityTextures", Placeholders<Texture2D>(Enum.GetValues(typeof(CharacterType)).Length + 1));
            Set(dice, "_magicCube", MagicCubeObject("resultCube", container.transform));
            Canvas ui = Ui("diceCanvas", container.transform).AddComponent<Canvas>();
            Button roll = Btn("rollDiceButton", ui.transform);
            roll.onClick.AddListener(dice.ThrowDice);
            Set(dice, "_rollDiceButton", roll);
            foreach (Rays.PoolableObjectType key in new[] { Rays.PoolableObjectType.PhysicalCoin, Rays.PoolableObjectType.PhysicalGem })
            {
                GameObject bonus = new GameObject(key.ToString());
                bonus.transform.SetParent(root.transform, false);
                Set(bonus.AddComponent<EffectPoolObject>(), "_poolKey", key);
            }
            return root.transform;
        }

        private static GameObject Part(string name, Transform parent)
        {
            GameObject go = new GameObject(name, typeof(MeshRenderer));
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>The popups after a bench opens: the merge suggestion and the newly playable mission.</summary>
        private static void CharacterPopups(Transform canvas)
        {
            MergeEncouragePopup merge = Ui("MergeEncouragePopup", canvas).AddComponent<MergeEncouragePopup>();
            Transform box = Box(merge);
            Set(merge, "_closeButton", Btn("encourageCloseButton", box));
            Set(merge, "_mergeButton", Btn("encourageMergeButton", box));
            Under(merge, box);
            // Kept across scenes (DontDestroyOnLoad), so a root object with its own canvas.
            MissionUnlockedPopup mission = Ui("MissionUnlockedPopup", null).AddComponent<Canvas>().gameObject.AddComponent<MissionUnlockedPopup>();
            box = Box(mission);
            Set(mission, "_missionPreviewImages", Enumerable.Range(1, (int)Rays.GameMode.MissionHard).Select(i => Ui("missionPreview" + (Rays.GameMode)i, box).AddComponent<Image>()).ToList());
            foreach (string b in new[] { "_closeButton", "_payCoinCostButton", "_okButton" }) Set(mission, b, Btn("mission" + b.Substring(1, 1).ToUpper() + b.Substring(2), box));
            Under(mission, box);
        }

        /// <summary>A popup's container (its "_container" or "_popupContainer" field), which it shows and hides.</summary>
        private static Transform Box(Component popup)
        {
            GameObject box = Ui("container", popup.transform);
            Set(popup, popup.GetType().GetField("_container", BindingFlags.Instance | BindingFlags.NonPublic) != null ? "_container" : "_popupContainer", box);
            return box.transform;
        }

        /// <summary>The four mission cards (buy with coins, else gems in the shared popup; play once bought).</summary>
        private static void Missions(Transform screen, Transform canvas)
        {
            NotEnoughCoinsMissionPopup poor = Ui("NotEnoughCoinsMissionPopup", canvas).AddComponent<NotEnoughCoinsMissionPopup>();
            Under(poor, Box(poor));
            Content(screen, content =>
            {
                MissionSelectComponent select = Ui("MissionSelect", content).AddComponent<MissionSelectComponent>();
                Set(screen.GetComponent<MissionsScreen>(), "_missionSelector", select);
                foreach (string mode in new[] { "Starter", "Easy", "Mid", "Hard" })
                {
                    MissionLoader card = Ui(mode + "Mission", select.transform).AddComponent<MissionLoader>();
                    Set(select, "_" + mode.ToLower() + "MissionLoader", card);
                    Set(card, "_missionButton", Btn("Buy" + mode + "Mission", card.transform));
                    Set(card, "_openButton", Btn("Play" + mode + "Mission", card.transform));
                    Set(card, "_loader", Ui(mode + "MissionFill", card.transform).AddComponent<Image>());
                    Set(card, "_notEnoughCoinsPopup", poor);
                    GameObject locked = Ui("lockState", card.transform);
                    Set(card, "_lockState", locked);
                    Set(card, "_lockStateText", Ui("lockStateText", locked.transform).AddComponent<Text>());
                }
                Set(screen.GetComponent<MissionsScreen>(), "_starterButton", select.transform.Find("StarterMission").gameObject);
            });
        }

        /// <summary>
        /// A grid of the characters' buttons (static: one per id, named after it), as the squad and hero screens hold.
        /// </summary>
        private static CharactersGrid Grid(string name, Transform parent)
        {
            CharactersGrid grid = Ui(name, parent).AddComponent<CharactersGrid>();
            ScrollRect scroll = Ui("scrollView", grid.transform).AddComponent<ScrollRect>();
            scroll.content = Ui("content", scroll.transform).GetComponent<RectTransform>();
            Set(grid, "_scrollView", scroll);
            Set(grid, "_gridParent", scroll.content);
            foreach (CharacterData c in s_characters.characters)
            {
                CharacterButton b = Ui(c.id, scroll.content).AddComponent<CharacterButton>();
                Set(b, "_selectedGameObject", Ui("selected", b.transform).AddComponent<Animator>().gameObject);
            }
            Set(grid, "_buttonReference", scroll.content.GetComponentInChildren<CharacterButton>());
            return grid;
        }

        private static SquadComponentLayout[] Layouts(Transform parent)
        {
            return Enum.GetValues(typeof(SquadComponentState)).Cast<SquadComponentState>()
                .Select(st => new SquadComponentLayout { state = st, visualObject = Ui(st + "Layout", parent) }).ToArray();
        }

        /// <summary>A revive panel: the timer, the coin revive button and the connect button shown while offline.</summary>
        private static ReviveComponent Revive(string prefix, Transform parent, bool addButton)
        {
            ReviveComponent revive = Ui(prefix + "Revive", parent).AddComponent<ReviveComponent>();
            Set(revive, "_reviveButton", Ui(prefix + "ReviveButton", revive.transform).AddComponent<PurchaseButton>());
            Set(revive, "_connectButton", Btn(prefix + "ConnectButton", revive.transform).gameObject.AddComponent<ConnectToBackendButton>());
            if (addButton) Set(revive, "_addToSquadButton", Btn(prefix + "AddToSquadButton", revive.transform));
            else EngineLoop.LeaveEmpty(revive, "_addToSquadButton");
            return revive;
        }

        /// <summary>Squad selection: the grid, four slots (the first owned; the others rented with gems or bought) and revive.</summary>
        private static void Squad(Transform screen)
        {
            Content(screen, content => Set(screen.GetComponent<SquadSelectionScreen>(), "_squadComponent", SquadComponent(content)));
        }

        /// <summary>The squad component (also on the InGame scene's squad screen).</summary>
        private static SquadSelectionComponent SquadComponent(Transform content)
        {
            SquadSelectionComponent squad = Ui("SquadSelection", content).AddComponent<SquadSelectionComponent>();
            Transform at = squad.transform;
            SquadComponentLayout[] layouts = Selection(squad, "Squad", true);
            AddToSquadComponent add = Ui("AddToSquad", layouts[(int)SquadComponentState.Adding].visualObject.transform).AddComponent<AddToSquadComponent>();
            Listen(add.transform, "confirmAddToSquadButton", add.OnAddButtonPressed);
            Set(squad, "_addToSquadComponent", add);
            GameObject reviveAll = Ui("reviveAllContainer", at);
            Set(squad, "_reviveAllContainer", reviveAll);
            Listen(reviveAll.transform, "squadReviveAllButton", squad.OnReviveAllButtonPressed);
            GameObject rentBuy = Ui("rentBuyPopup", at);
            Set(squad, "_rentBuyPopup", rentBuy);
            Set(squad, "_closeRentBuyPopup", Btn("closeRentBuyPopup", rentBuy.transform));
            SkuButton all = Ui("BuyAllSlots", rentBuy.transform).AddComponent<SkuButton>();
            all.SkuType = MoneySkus.SKU_SQUAD_SLOT_UNLOCK_ALL;
            Set(squad, "_buyAllSlotsButtonGO", all.gameObject);
            Set(squad, "_buyAllSlotsButton", all.gameObject.AddComponent<Button>());
            var slots = new System.Collections.Generic.List<SquadSlotButton>();
            var rents = new System.Collections.Generic.List<GameObject>();
            var buys = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                SquadSlotButton slot = Ui("SquadSlot" + i, at).AddComponent<SquadSlotButton>();
                Set(slot, "_selectButton", Btn("Slot" + i, slot.transform).gameObject.AddComponent<SquadSlotItem>());
                Set(slot, "_showButton", Btn("ShowSlot" + i, slot.transform));
                Set(slot, "_deleteButton", Btn("RemoveFromSlot" + i, slot.transform));
                Set(slot, "_rentBuyPopup", rentBuy);
                Set(slot, "_sku", i == 0 ? MoneySkus.SKU_SQUAD_SLOT2 : MoneySkus.SKU_SQUAD_SLOT2 + (i - 1));
                Transform offers = i == 0 ? slot.transform : rentBuy.transform;
                ItemButtom rent = Btn("RentSlot" + i, offers).gameObject.AddComponent<ItemButtom>();
                Set(rent, "_skuReference", i == 0 ? SkuItemType.None : SkuItemType.SquadSlotRent1 + (i - 1));
                Set(rent, "_costType", InventoryItemType.Gems);
                Set(slot, "_rentButton", rent);
                SkuButton buy = Ui("BuySlot" + i, offers).AddComponent<SkuButton>();
                buy.SkuType = i == 0 ? MoneySkus.SKU_SQUAD_SLOT2 : MoneySkus.SKU_SQUAD_SLOT2 + (i - 1);
                Set(slot, "_buyButton", buy);
                slots.Add(slot);
                if (i > 0) { rents.Add(rent.gameObject); buys.Add(buy.gameObject); }
                else { rent.gameObject.SetActive(false); buy.gameObject.SetActive(false); }
            }
            Set(squad, "_squadButtons", slots);
            Set(squad, "_rentSingleSlotButtons", rents);
            Set(squad, "_buySingleSlotButtons", buys);
            return squad;
        }

        /// <summary>Hero selection for the endless run: the grid, the play button and the revive popup of a dead hero.</summary>
        private static void Hero(Transform screen)
        {
            Content(screen, content => Set(screen.GetComponent<HeroSelectionScreen>(), "_heroComponent", HeroComponent(content)));
        }

        /// <summary>The hero component (also on the InGame scene's hero screen).</summary>
        private static HeroSelectionComponent HeroComponent(Transform content)
        {
            HeroSelectionComponent hero = Ui("HeroSelection", content).AddComponent<HeroSelectionComponent>();
            Selection(hero, "Hero", false);
            Listen(hero.transform, "heroReviveAllButton", hero.OnReviveAllButtonPressed);
            return hero;
        }

        /// <summary>
        /// What the squad and hero components share, named after the kind ("Squad", "Hero"): the grid, the play button, the
        /// layouts (returned) and the revive popup of a dead character (the squad's can also add it to the squad).
        /// </summary>
        private static SquadComponentLayout[] Selection(MonoBehaviour component, string kind, bool addButton)
        {
            Transform at = component.transform;
            string prefix = kind.ToLowerInvariant();
            Set(component, "_grid", Grid(kind + "Grid", at));
            Set(component, "_squadReadyButton", Btn(prefix + "PlayButton", at));
            SquadComponentLayout[] layouts = Layouts(at);
            Set(component, "_layouts", layouts);
            GameObject revivePopup = Ui(prefix + "RevivePopup", at);
            revivePopup.AddComponent<RevivePopup>();
            Set(component, "_revivePopup", revivePopup);
            Set(component, "_closeRevivePopup", Btn("close" + kind + "RevivePopup", revivePopup.transform));
            Set(component, "_reviveComponent", Revive(prefix, revivePopup.transform, addButton));
            return layouts;
        }

        /// <summary>
        /// The screen's content panel, which its state shows and hides, holding the screen's own buttons, texts and
        /// objects (those the scene left to the filler are made here, under the panel, named after their fields).
        /// </summary>
        private static Transform Content(Transform screen, Action<Transform> fill)
        {
            Transform content = Ui("contentPanel", screen).transform;
            Set(screen.GetComponent<CubitosScreen>(), "_contentPanel", content.gameObject);
            fill(content);
            Under(screen.GetComponent<CubitosScreen>(), content);
            return content;
        }

        /// <summary>The owner's unassigned GameObject and UI fields: new children of parent named after the fields.</summary>
        private static void Under(Component owner, Transform parent)
        {
            for (Type t = owner.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(owner) != null || !(f.FieldType == typeof(GameObject) || f.FieldType.Namespace == "UnityEngine.UI")) continue;
                    GameObject go = Ui(f.Name.TrimStart('_'), parent);
                    f.SetValue(owner, f.FieldType == typeof(GameObject) ? go : go.AddComponent(f.FieldType));
                }
        }

        private static readonly Type[] PerOwner = { typeof(CharacterLoader), typeof(ColorSprite), typeof(RaritySprite), typeof(TextTimer), typeof(GameModeVisualObject), typeof(CollectionText), typeof(ClickAndRotate) };

        /// <summary>
        /// The parts that each owner under root carries as its own child (character model loaders, colour and rarity
        /// marks, timers...), where the filling would hand every owner the scene's first object of the type.
        /// </summary>
        private static void OwnParts(Transform root)
        {
            foreach (MonoBehaviour owner in root.GetComponentsInChildren<MonoBehaviour>(true))
                for (Type t = owner.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (PerOwner.Contains(f.FieldType) && f.GetValue(owner) == null)
                            f.SetValue(owner, Ui(f.Name.TrimStart('_'), owner.transform).AddComponent(f.FieldType));
        }

        private static Button Btn(string name, Transform parent) { return Ui(name, parent).AddComponent<Button>(); }

        /// <summary>
        /// The character model that every character's prefabReference names (menus and in game): a VisualCharacter with
        /// its Animator and the face objects it switches. Registered once; the InGame scene may call it too.
        /// </summary>
        public static void RegisterCharacterPrefab()
        {
            if (Resources.Load<GameObject>(CharacterPrefabPath) != null) return;
            using (EngineLoop.AssetScope())
            {
                GameObject root = new GameObject("character_default");
                VisualCharacter visual = root.AddComponent<VisualCharacter>();
                new GameObject("model", typeof(Animator), typeof(MeshRenderer)).transform.SetParent(root.transform, false);
                var faces = new System.Collections.Generic.List<GameObject>();
                foreach (string group in new[] { "eyes:eyes_open,eyes_happy,eyes_wide,eyes_closed", "male_eyebrows:male_brows_up,male_brows_flat,male_brows_down,male_brows_sad",
                    "female_eyebrows:female_brows_up,female_brows_flat,female_brows_down,female_brows_sad", "mouths:mouth_smile,mouth_open,mouth_tongue,mouth_flat,mouth_sad,mouth_o" })
                {
                    GameObject parent = new GameObject(FacePrefix + group.Split(':')[0]);
                    parent.transform.SetParent(root.transform, false);
                    foreach (string face in group.Split(':')[1].Split(','))
                    {
                        GameObject f = new GameObject(FacePrefix + face);
                        f.transform.SetParent(parent.transform, false);
                        faces.Add(f);
                    }
                }
                Set(visual, "_faceObjects", faces);
                Set(visual, "_maleFacesDataSource", Resources.Load<TextAsset>("Faces/MaleFaces"));
                Set(visual, "_femaleFacesDataSource", Resources.Load<TextAsset>("Faces/FemaleFaces"));
                Set(visual, "_defaultFace", FaceType.Happy);
                EngineLoop.FillTree(root);
                Resources.Register(CharacterPrefabPath, root);
            }
        }

        private const string CharacterPrefabPath = "Characters/character_default", FacePrefix = "cube_rig_36:faces_02:";
    }
}
