// The "InGame" scene's board elements: the prefabs that a cell spawns (bombs, enemies, walls, holes, trees, logs, power-up
// plates and orbs, coins, gems, keys, ice cubes, signs, explosions), the pool templates of the effects and pop-ups, the
// power-up logics with their HUD parts and the banners. Nothing of the game's own logic lives here.
using System;
using System.Linq;
using Rays;
using UnityEngine;
using UnityEngine.UI;
using Kind = SingleCellElement.GameElementType;

namespace Host
{
    public static partial class GameScenes
    {
        public const int WallLayer = 9, ExplosionLayer = 11;

        // A cell's colliders are a little smaller than the cell, so a blast's one-cell box does not touch the neighbours.
        private static readonly Vector3 CellBox = new Vector3(GameManager.GRID_ELEMENT_WIDTH * 0.9f, 0.2f, GameManager.GRID_ELEMENT_HEIGHT * 0.9f);

        private static readonly string[] Themes = Enum.GetNames(typeof(EnvironmentController.EnvironmentState));

        static partial void InGameElements(GameObject root)
        {
            HitAreaScript cell = InGameHitArea;
            cell.GetComponent<BoxCollider>().size = CellBox;
            // In HazardNames order.
            cell.hazardPrefabs = new[]
            {
                Bomb(PoolableObjectType.BombVertical, BombScript.ElementBombType.Vertical),
                Bomb(PoolableObjectType.BombHorizontal, BombScript.ElementBombType.Horizontal),
                Bomb(PoolableObjectType.BombThreeByThree, BombScript.ElementBombType.ThreeByThree),
                Bomb(PoolableObjectType.BombCross, BombScript.ElementBombType.Cross),
                Obstacle<WallScript>("Wall", PoolableObjectType.Wall, Kind.Wall),
                Obstacle<HitAreaDisablerScript>("Hole", PoolableObjectType.Hole, Kind.Hole),
                Orb<PressurePlateWallsScript>(PoolableObjectType.PowerUpWall, Kind.PressurePlate_Walls, true),
                Orb<PressurePlateFreezeScript>(PoolableObjectType.PowerUpFreeze, Kind.PressurePlate_Freeze, true),
                Orb<PressurePlateCoinsScript>(PoolableObjectType.PowerUpCoins, Kind.PressurePlate_Coins, true),
                Obstacle<TreeObstacle>("Tree", PoolableObjectType.Tree, Kind.Wall),
                Orb<PressurePlateSolidWallsScript>(PoolableObjectType.None, Kind.PressurePlate_SolidWalls, true),
                Obstacle<HitAreaDisablerScript>("Log", PoolableObjectType.Log, Kind.Wall),
                Orb<BoostPowerUpScript>(PoolableObjectType.PowerUpSpeed, Kind.BoostPowerUp, false),
                Orb<CubezillaPowerUpScript>(PoolableObjectType.PowerUpCubezilla, Kind.CubezillaPoweUp, false),
                Bomb(PoolableObjectType.EnemyVertical, BombScript.ElementBombType.VerticalEnemy),
                Bomb(PoolableObjectType.EnemyHorizontal, BombScript.ElementBombType.HorizontalEnemy),
                Bomb(PoolableObjectType.EnemyThreeByThree, BombScript.ElementBombType.ThreeByThreeEnemy),
                Bomb(PoolableObjectType.EnemyCross, BombScript.ElementBombType.CrossEnemy),
                // The shield orb has no kind of its own: it counts as an orb.
                Orb<ShieldPowerUpScript>(PoolableObjectType.PowerUpShield, Kind.BoostPowerUp, false),
            }.ToList();
            Set(cell, "_coinPrefab", Prefab<CoinElement>("Coin", PoolableObjectType.Coin, null).gameObject);
            Set(cell, "_gemPrefab", Prefab<GemElement>("Gem", PoolableObjectType.Gem, g => Set(g, "_gemRenderer", Child("gemModel", g.transform).AddComponent<MeshRenderer>())).gameObject);
            Set(cell, "_keyPrefab", Prefab<KeyElement>("Key", PoolableObjectType.Key, k =>
            {
                Set(k, "_keyAnimator", Landing(k.transform, "keyModel", "Fall", 0.5f, d => Set(k, "_animationEventDelegate", d)));
                Set(k, "_possibleVisuals", Enum.GetNames(typeof(GameMode)).Select(m => Child("key" + m, k.transform)).ToArray());
            }).gameObject);
            Set(cell, "_iceCubePrefab", Prefab<EffectPoolObject>("IceCube", PoolableObjectType.IceCube, e =>
            {
                IceCubeElement ice = e.gameObject.AddComponent<IceCubeElement>();
                // Saved as in use: a taken cube destroys itself rather than going back to the pool, so neither the first copy
                // nor the pool's template registers as free, and each cube is a fresh copy of the template.
                Set(e, "_isInUse", true);
                // Its default clip, played as the cube shows, ends with the landing event.
                Set(ice, "_iceCubeAnimator", Landing(e.transform, "iceCubeModel", Animator.EntryState, 0.5f, d => Set(ice, "_animationEventDelegate", d)));
            }).gameObject);
            Set(cell, "_signPrefab", Obstacle<SignScript>("Sign", PoolableObjectType.Sign, Kind.Wall, s => Set(s, "_possibleObjects", Themes.Select(t => Child("sign" + t, s.transform)).ToArray())));
            Set(cell, "_explosionEffectPrefab", Explosion("Explosion"));
            Set(cell, "_blueExplosionEffectPrefab", Explosion("BlueExplosion"));

            // Pooled objects wait at the pool, away from the board, as the pool that PoolManager makes itself is placed.
            PoolManager pool = root.GetComponentInChildren<PoolManager>(true);
            if (pool != null) pool.transform.position = Vector3.one * 200f;
            PoolTemplates(root);
            PowerUps(root);
        }

        /// <summary>An asset template carrying T (a pooled object under its pool key), filled by the engine once set up.</summary>
        private static T Prefab<T>(string name, PoolableObjectType key, Action<T> setup) where T : PoolableObject
        {
            using (EngineLoop.AssetScope())
            {
                T element = new GameObject(name).AddComponent<T>();
                Set(element, "_poolKey", key);
                setup?.Invoke(element);
                EngineLoop.FillTree(element.gameObject);
                return element;
            }
        }

        /// <summary>A model whose animator's clip (started by the trigger) ends with the landing event its delegate relays.</summary>
        private static Animator Landing(Transform parent, string name, string trigger, float time, Action<AnimationEventDelegate> setDelegate)
        {
            GameObject model = Child(name, parent);
            Animator animator = model.AddComponent<Animator>();
            animator.AddEvent(trigger, time, "FireEvent");
            setDelegate(model.AddComponent<AnimationEventDelegate>());
            return animator;
        }

        /// <summary>A field the filling gave a placeholder that the prefab leaves empty.</summary>
        private static void Unset(Component owner, string field)
        {
            Component placeholder = Get<Component>(owner, field);
            Set(owner, field, null);
            if (placeholder != null && placeholder.transform.parent == owner.transform) UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
        }

        /// <summary>A bomb (or an enemy carrying one) on the Bomb layer: its model falls and lands, its blast box reaches walls, bombs, explosions and cells.</summary>
        private static GameObject Bomb(PoolableObjectType key, BombScript.ElementBombType type)
        {
            bool enemy = type >= BombScript.ElementBombType.HorizontalEnemy;
            BombScript bomb = Prefab<BombScript>(key.ToString(), key, b =>
            {
                b.gameObject.layer = BombLayer;
                b.gameObject.AddComponent<BoxCollider>().size = CellBox;
                Set(b, "_elementType", Kind.Bomb);
                Set(b, "_bombType", type);
                Set(b, "_bombAffectMask", (LayerMask)((1 << WallLayer) | (1 << BombLayer) | (1 << ExplosionLayer) | (1 << HitAreaLayer)));
                Animator model = Landing(b.transform, "bombModel", "Fall", 0.5f, d => Set(b, "_bombLandedDelegate", d));
                model.AddEvent("ForceDrop", 0.1f, "FireEvent");
                Set(b, "_bombVisualsAnimator", model);
                Set(b, "_isEnemy", enemy);
            });
            if (!enemy) using (EngineLoop.AssetScope()) Unset(bomb, "_enemy");
            return bomb.gameObject;
        }

        /// <summary>A tile controller with one look per theme (EnvironmentState order), each a prefab of its own; holes' looks have their edge sprites.</summary>
        private static T TileLooks<T>(string name, Transform parent, bool hole) where T : VisualTileController
        {
            T tiles = Child(name, parent).AddComponent<T>();
            Set(tiles, "_visualOptions", Themes.Select(theme =>
            {
                GameObject look = new GameObject(name + theme);
                look.AddComponent<VisualTileItemGeneric>();
                if (hole)
                {
                    SmartHole edges = look.AddComponent<SmartHole>();
                    Set(edges, "_spritesFloorTop", Placeholders<Sprite>(4));
                    Set(edges, "_spritesHoleTop", Placeholders<Sprite>(9));
                }
                EngineLoop.FillTree(look);
                return look;
            }).ToArray());
            return tiles;
        }

        /// <summary>A cell blocker: walls, trees, logs and signs stand on the Wall layer (they stop blasts); a hole has its edge looks.</summary>
        private static GameObject Obstacle<T>(string name, PoolableObjectType key, Kind kind, Action<T> setup = null) where T : HitAreaDisablerScript
        {
            T element = Prefab<T>(name, key, e =>
            {
                Set(e, "_elementType", kind);
                if (kind == Kind.Wall)
                {
                    e.gameObject.layer = WallLayer;
                    e.gameObject.AddComponent<BoxCollider>().size = CellBox;
                }
                if (e is WallScript)
                {
                    Set(e, "_visualNomalController", TileLooks<VisualTileControllerWall>("bushLooks", e.transform, false));
                    Set(e, "_visualSolidController", TileLooks<VisualTileControllerWall>("stoneLooks", e.transform, false));
                }
                else if (!(e is SignScript)) Set(e, "_visualController", TileLooks<VisualTileController>(name.ToLower() + "Looks", e.transform, kind == Kind.Hole));
                setup?.Invoke(e);
            });
            // A wall picks its controller (bush or stone) when it is shown.
            if (element is WallScript) using (EngineLoop.AssetScope()) Unset(element, "_visualController");
            return element.gameObject;
        }

        /// <summary>A power-up plate or orb (instantiated afresh by the cell, each under its pool key).</summary>
        private static GameObject Orb<T>(PoolableObjectType key, Kind kind, bool plate) where T : PowerUpScript
        {
            return Prefab<T>(key == PoolableObjectType.None ? "PowerUpSolidWall" : key.ToString(), key, p =>
            {
                Set(p, "_elementType", kind);
                Set(p, "_isPressurePad", plate);
            }).gameObject;
        }

        /// <summary>A blast's flames over a cell: its first child is animated; it goes away when its particles end.</summary>
        private static GameObject Explosion(string name)
        {
            using (EngineLoop.AssetScope())
            {
                GameObject blast = new GameObject(name, typeof(ParticleSystem));
                Set(blast.AddComponent<ParticleEffect>(), "lifeTime", 1f);
                Child("flames", blast.transform).AddComponent<Animator>();
                EngineLoop.FillTree(blast);
                return blast;
            }
        }

        /// <summary>
        /// The pool templates that the board's code takes from PoolManager by key: effects, text pop-ups and the
        /// character's shields. They register themselves when the scene starts.
        /// </summary>
        private static void PoolTemplates(GameObject root)
        {
            Transform pool = Child("PoolTemplates", root.transform).transform;
            foreach (PoolableObjectType key in new[]
            {
                PoolableObjectType.BigStumpEffect, PoolableObjectType.BombExplosionEffect, PoolableObjectType.BombFrozenEffect, PoolableObjectType.BombHitEffect,
                PoolableObjectType.BombLandedEffect, PoolableObjectType.BushDestroyedVFXGrass, PoolableObjectType.BushDestroyedVFXLava, PoolableObjectType.BushDestroyedVFXSnow,
                PoolableObjectType.CharacterDesertDeathEffect, PoolableObjectType.CharacterGrassDeathEffect, PoolableObjectType.CharacterLavaDeathEffect,
                PoolableObjectType.CharacterSnowDeathEffect, PoolableObjectType.CloseOneEffect, PoolableObjectType.CoinCollectedEffect, PoolableObjectType.DefuseEffect,
                PoolableObjectType.GemCollectedEffect, PoolableObjectType.OrbBlueCollectedEffect, PoolableObjectType.OrbGreenCollectedEffect,
                PoolableObjectType.OrbYellowCollectedEffect, PoolableObjectType.PurchasedShieldActivationEffect, PoolableObjectType.ShieldCollectedEffect,
                PoolableObjectType.SparkleEffect, PoolableObjectType.TeleportVFX,
            })
            {
                EffectPoolObject effect = Set(Child(key.ToString(), pool).AddComponent<EffectPoolObject>(), "_poolKey", key);
                // Its clip, started on activation, ends by handing the effect back to the pool.
                Animator animator = effect.gameObject.AddComponent<Animator>();
                animator.AddEvent("Activate", 1f, "ReturnToPool");
                Set(effect, "_animator", animator);
            }
            foreach (PoolableObjectType key in new[] { PoolableObjectType.TextPopUp, PoolableObjectType.CubezillaTextPopUp })
            {
                TextPopUp popUp = Set(Child(key.ToString(), pool).AddComponent<TextPopUp>(), "_poolKey", key);
                Set(popUp, "_animator", popUp.gameObject.AddComponent<Animator>());
                Set(popUp, "_textElement", Child("text", popUp.transform).AddComponent<Text>());
            }
            ShieldPowerUp shield = Set(Child("Shield", pool).AddComponent<ShieldPowerUp>(), "_poolKey", PoolableObjectType.Shield);
            Set(shield, "_animator", shield.gameObject.AddComponent<Animator>());
            // The extra shields orbit the character.
            Set(shield, "_rotatingShields", Child("orbitingShields", shield.transform).AddComponent<DecorationRotator>());
            InvulnerabilityShield bubble = Set(Child("InvulnerabilityShield", pool).AddComponent<InvulnerabilityShield>(), "_poolKey", PoolableObjectType.InvulnerabilityShield);
            Set(bubble, "_animator", bubble.gameObject.AddComponent<Animator>());
        }

        /// <summary>
        /// The power-up logics and their HUD bars (the coin, freeze, magnet, invulnerability and time freeze countdowns, the
        /// speed boost and Cubezilla with their three-pickup icons), the power-up notices and the banners that trigger
        /// unique effects (one per banner colour: time freeze, magnet, invulnerability; and the guards' banner with its roulette).
        /// </summary>
        private static void PowerUps(GameObject root)
        {
            Transform hud = UnityEngine.Object.FindObjectOfType<IngameUIManager>().transform;
            Transform bars = Ui("PowerUps", hud).transform;
            Countdown<CoinCountdownLogic>(bars, PowerupType.CoinPowerup, false);
            Countdown<FreezeCountdownLogic>(bars, PowerupType.FreezePowerup, false);
            Countdown<MagnetCountdownLogic>(bars, PowerupType.None, false);
            Countdown<InvulnerableCountdownLogic>(bars, PowerupType.None, false);
            Countdown<TimeFreezeCountdownLogic>(bars, PowerupType.None, false);
            Icons(Countdown<SpeedBoostLogicManager>(bars, PowerupType.SpeedBoost, true));
            Icons(Countdown<CubezillaLogicManager>(bars, PowerupType.Cubezilla, true));

            IngameNotificationManager notices = Ui("IngameNotifications", hud).AddComponent<IngameNotificationManager>();
            Set(notices, "_notificationAnimators", Enum.GetNames(typeof(IngameNotificationManager.NotificationType)).Select(n =>
            {
                GameObject notice = Ui(n + "Notice", notices.transform);
                notice.AddComponent<AnimationEventDelegate>();
                Animator animator = notice.AddComponent<Animator>();
                animator.AddEvent("Enter", 2f, "Exit");
                return animator;
            }).ToArray());

            // UniqueEffectsManager hides its own object outside the endless run, so it sits on an object of its own, with its banners.
            UniqueEffectsManager manager = Child("UniqueEffectsManager", root.transform).AddComponent<UniqueEffectsManager>();
            Transform effects = manager.transform;
            foreach (var banner in new[] { (BannerType.Red, UniqueEffectActionType.FreezeTime), (BannerType.Green, UniqueEffectActionType.MagnetTrigger), (BannerType.Blue, UniqueEffectActionType.InvincibilityTrigger), (BannerType.Guards, UniqueEffectActionType.GuardsPopup) })
            {
                TriggerPowerUpBanner b = Child(banner.Item1 + "Banner", effects).AddComponent<TriggerPowerUpBanner>();
                Set(b, "_bannerType", banner.Item1);
                Set(b, "_actionType", banner.Item2);
                Set(b, "_pauseGame", true);
                Set(b, "_pelratraID", "base");
                // Its clips: the action runs as the banner is in, then it reports completed and closed as it leaves.
                Animator animator = b.gameObject.AddComponent<Animator>();
                animator.AddEvent("Enter", 0.3f, "ExecuteAction");
                animator.AddEvent("Exit", 0.3f, "OnBannerCompleted");
                animator.AddEvent("Exit", 0.5f, "OnBannerClosed");
                Set(b, "_banner", animator);
                Set(b, "_titleText", Ui(banner.Item1 + "BannerTitle", b.transform).AddComponent<Text>());
            }

            // The guards' roulette over the HUD: its box (hidden until it spins) holds the message and the guard's picture.
            GuardianSquadController guards = Ui("GuardianSquadController", hud).AddComponent<GuardianSquadController>();
            GameObject box = Ui("guardsContainer", guards.transform);
            Set(guards, "_container", box);
            Set(guards, "_containerImage", box.AddComponent<Image>());
            Set(guards, "_title", Ui("guardsTitle", box.transform).AddComponent<Text>());
            GameObject roulette = Ui("guardsRoulette", box.transform);
            Set(guards, "_visualItemParent", roulette);
            Set(guards, "_visualItem", Ui("guardImage", roulette.transform).AddComponent<Image>());
            // A tap on the box stops the roulette (its pick joins the squad) or hides the message; nothing waits on the sequence's end.
            box.AddComponent<Button>().onClick.AddListener(() => guards.Stop(() => { }));
        }

        private static T Countdown<T>(Transform parent, PowerupType type, bool mega) where T : PowerUpCountdownLogic
        {
            T logic = Ui(typeof(T).Name, parent).AddComponent<T>();
            Set(logic, "_powerUpType", type);
            Set(logic, "_megaPowerUp", mega);
            return logic;
        }

        /// <summary>The three icons lit one by one as the pickups of a sequence are taken.</summary>
        private static void Icons(PowerUpCountdownLogic logic)
        {
            GameObject icons = Ui("icons", logic.transform);
            Set(logic, "_iconParent", icons);
            Set(logic, "_icons", Enumerable.Range(0, 3).Select(i => Ui("icon" + i, icons.transform).AddComponent<Image>()).ToArray());
        }
    }
}
