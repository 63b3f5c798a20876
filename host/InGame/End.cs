// The "InGame" scene's values for the run's end (game over, continue offer, level cleared, the in-game hero and squad
// screens) and the visual scripts that the scene's objects and prefabs carry. Nothing of the game's own logic lives here.
using System;
using System.Linq;
using Characters;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameScenes
    {
        static partial void InGameEnd(GameObject root)
        {
            Transform canvas = Ui("EndScreensCanvas", null).transform;
            canvas.gameObject.AddComponent<Canvas>();
            GameOverScreen over = GameOver(canvas);
            ContinuePopup(canvas);
            LevelCleared(canvas);

            // The in-game hero (endless restart) and squad (mission retry) screens, each with its quit button.
            HeroIngameScreen hero = Ui("HeroIngameScreen", canvas).AddComponent<HeroIngameScreen>();
            HeroSelectionComponent heroes = HeroComponent(Box(hero));
            GameObject quit = Ui("ingameOption", heroes.transform);
            Listen(quit.transform, "heroQuitButton", heroes.OnQuitComponentButtonPressed);
            Set(heroes, "_ingameOption", quit);
            SquadIngameScreen squad = Ui("SquadIngameScreen", canvas).AddComponent<SquadIngameScreen>();
            SquadSelectionComponent squads = SquadComponent(Box(squad));
            quit = Ui("ingameOption", squads.transform);
            Listen(quit.transform, "squadQuitButton", squads.OnQuitComponentButtonPressed);
            Set(squads, "_ingameOption", quit);
            Set(squad, "_squadComponent", squads);
            Set(hero, "_heroComponent", heroes);
            Set(over, "_heroScreen", hero);
            Set(over, "_squadScreen", squad);
            OwnParts(canvas);
            Visuals(root);
        }

        /// <summary>
        /// The results screen: the endless card (score, distance, flying coins into the counter, bonus badges and the
        /// mission fill) and the mission card, with their buttons, and the first run's chest reward.
        /// </summary>
        private static GameOverScreen GameOver(Transform canvas)
        {
            GameOverScreen over = Ui("GameOverScreen", canvas).AddComponent<GameOverScreen>();
            Transform box = Box(over);
            Transform endless = Ui("endlessScoreGO", box).transform, mission = Ui("missionScoreGO", box).transform;
            Set(over, "_endlessScoreGO", endless.gameObject);
            Set(over, "_missionScoreGO", mission.gameObject);
            Set(over, "_endlessScoreText", Counter("endlessScoreText", endless));
            Set(over, "_endlessDistanceText", Counter("endlessDistanceText", endless));
            Set(over, "_bonusCoinsText", Counter("bonusCoinsText", endless));
            Set(over, "_distanceText", Counter("distanceText", mission));
            Set(over, "_badges", Enum.GetValues(typeof(CharacterType)).Cast<CharacterType>().Where(t => t != CharacterType.Base)
                .Select(t => Set(Ui(t + "Badge", endless).AddComponent<BonusBadge>(), "_characterType", t)).ToArray());

            ScoreCardCoinsGenerator coins = Ui("coinsGenerator", endless).AddComponent<ScoreCardCoinsGenerator>();
            Set(coins, "_coinCounter", Ui("coinCounter", coins.transform).AddComponent<Text>());
            foreach (string spot in new[] { "startPosition:2", "attractPosition:0", "endPosition:-2" })
            {
                RectTransform at = Ui(spot.Split(':')[0], coins.transform).GetComponent<RectTransform>();
                at.localPosition = new Vector3(0f, float.Parse(spot.Split(':')[1]), 0f);
                Set(coins, "_" + spot.Split(':')[0], at);
            }
            using (EngineLoop.AssetScope())
            {
                GameObject coin = Ui("targetedCoin", null);
                Set(coin.AddComponent<TargetedCoin>(), "_image", coin.AddComponent<Image>());
                EngineLoop.FillTree(coin);
                Set(coins, "_coinPrefab", coin);
            }
            Set(over, "_coinFromToAnimation", coins);
            // The sparkle where each coin lands, a pool template.
            Set(Ui("CoinCollectedUIEffect", coins.transform).AddComponent<EffectPoolObject>(), "_poolKey", Rays.PoolableObjectType.CoinCollectedUIEffect);

            NewMissionLoader fill = Ui("gameOverMissionLoader", endless).AddComponent<NewMissionLoader>();
            Set(fill, "_missionButton", Btn("gameOverMissionButton", fill.transform));
            MissionFillBadge badge = Ui("missionFillBadge", fill.transform).AddComponent<MissionFillBadge>();
            Set(badge, "_sprites", Placeholders<Sprite>(Enum.GetValues(typeof(Rays.GameMode)).Length));
            Set(fill, "_fillBadge", badge);
            Set(over, "_newMissionLoader", fill);

            // Before the sequence ends restart and the card itself skip it; after it, restart opens the hero screen.
            Listen(box, "gameOverRestartButton", over.OnRestartButtonPressed);
            Listen(box, "gameOverScreenTap", over.OnScreenTapped);
            Listen(box, "gameOverLeaderboardsButton", over.OnLeaderboardButtonPressed);
            Listen(box, "gameOverChallengesButton", over.OnChallengesButtonPressed);
            Set(over, "_exitButton", Listen(box, "gameOverExitButton", over.OnExitButtonPressed).gameObject);
            Listen(mission, "gameOverSquadButton", over.ShowSquadSelectionScreen);
            Listen(mission, "gameOverEndlessButton", over.StartEndlessMode);
            Under(over, endless);

            ChestRewardScreen chest = Ui("ChestRewardScreen", canvas).AddComponent<ChestRewardScreen>();
            Transform chestBox = Box(chest);
            Set(chest, "_continueButton", Btn("chestContinueButton", chestBox));
            Set(chest, "_cube", MagicCubeObject("rewardCube", chestBox));
            Under(chest, chestBox);
            Set(over, "_chestRewardScreen", chest);
            return over;
        }

        /// <summary>The continue offer: gems or an ad (whichever is offered), and the cancel button the inspector wires.</summary>
        private static void ContinuePopup(Transform canvas)
        {
            ContinuePlayingPopup popup = Ui("ContinuePlayingPopup", canvas).AddComponent<ContinuePlayingPopup>();
            Transform box = Box(popup);
            Button gems = Btn("continueGemButton", box), ad = Btn("continueAdButton", box);
            Set(popup, "_gemButton", gems);
            Set(popup, "_gemCost", Ui("continueGemCost", gems.transform).AddComponent<Text>());
            Set(popup, "_adButton", ad);
            Set(popup, "_adText", Ui("continueAdText", ad.transform).AddComponent<Text>());
            Set(popup, "_cancelButton", Listen(box, "continueCancelButton", popup.OnCancelButtonPressed));
            Under(popup, box);
        }

        /// <summary>The mission won screen: coins and gems counters, the prize chest and the theme's tiles and background.</summary>
        private static void LevelCleared(Transform canvas)
        {
            LevelClearedScreen cleared = Ui("LevelClearedScreen", canvas).AddComponent<LevelClearedScreen>();
            Transform box = Box(cleared);
            Set(cleared, "_coinsText", Counter("clearedCoinsText", box));
            Set(cleared, "_gemsText", Counter("clearedGemsText", box));
            Set(cleared, "_magicCube", MagicCubeObject("prizeCube", box));
            Listen(box, "clearedRestartButton", cleared.OnRestartButtonPressed);
            Listen(box, "clearedExitButton", cleared.OnExitButtonPressed);
            Set(cleared, "_backgrounds", Themes.Select(t => Ui("clearedBackground" + t, box)).ToArray());
            VisualTileControllerMenuColor tint = Ui("clearedTint", box).AddComponent<VisualTileControllerMenuColor>();
            Set(tint, "_image", tint.gameObject.AddComponent<Image>());
            Set(tint, "_colorOptions", new[] { Color.green, Color.yellow, Color.white, Color.red });
            VisualTileControllerMenu tiles = Ui("clearedTiles", box).AddComponent<VisualTileControllerMenu>();
            Set(tiles, "_localInstances", true);
            Set(tiles, "_visualOptions", Themes.Select(t => TileVisual(Ui("clearedTile" + t, tiles.transform).AddComponent<VisualTileItemRandomVisual>().gameObject, t)).ToArray());
            Set(cleared, "_visualTileControllers", new MenuVisualTile[] { tint, tiles });
            Set(Ui("prizeRays", box).AddComponent<RotateConstantlyZ>(), "_speed", 30f).gameObject.AddComponent<Image>();
            Under(cleared, box);
        }

        /// <summary>A counting text (the counter and its text on one object).</summary>
        private static TextCounter Counter(string name, Transform parent)
        {
            GameObject go = Ui(name, parent);
            return Set(go.AddComponent<TextCounter>(), "_valueText", go.AddComponent<Text>());
        }

        /// <summary>
        /// The visual scripts of the board's tiles, floors and screen effects, put where the scene and its prefabs hold
        /// them: each theme's cell tile gets its randomized look, the floors their decorations and the moving water.
        /// </summary>
        private static void Visuals(GameObject root)
        {
            VisualTileController cellTiles = InGameHitArea != null ? InGameHitArea.GetComponentInChildren<VisualTileController>(true) : null;
            if (cellTiles != null)
                using (EngineLoop.AssetScope())
                {
                    GameObject[] options = Get<GameObject[]>(cellTiles, "_visualOptions");
                    for (int i = 0; i < options.Length && i < Themes.Length; i++) TileVisual(options[i], Themes[i]);
                }

            EnvironmentFloor floor = root.GetComponentInChildren<EnvironmentFloor>(true);
            if (floor != null && (Get<WaterMovingTile[]>(floor, "_movingTiles") ?? new WaterMovingTile[0]).Length == 0)
            {
                GameObject[] floors = Get<GameObject[]>(floor, "_floors");
                GameObject lava = floors[floors.Length - 1];
                lava.AddComponent<MeshRenderer>();
                lava.AddComponent<TextureOffset>();
                Set(Child("LavaEmbers", lava.transform).AddComponent<ParticleEffect>(), "_destroyable", false).gameObject.AddComponent<ParticleSystem>();
                Child("Bush", floors[0].transform).AddComponent<Animator>().gameObject.AddComponent<RandomizeIdleAnimationStart>();
                Child("Rock", floors[0].transform).AddComponent<RandomRotation>();
                Child("Billboard", floor.transform).AddComponent<SpriteRenderer>().gameObject.AddComponent<LookAt>();
                Transform water = Child("WaterSystem", floor.transform).transform;
                Set(floor, "_movingTiles", Enumerable.Range(0, 2).Select(i =>
                {
                    WaterMovingTile tile = Child("WaterTile" + i, water).AddComponent<WaterMovingTile>();
                    tile.transform.localPosition = new Vector3(0f, 0f, -50f * i);
                    Set(tile, "_waterSyster", water);
                    Set(tile, "_environmentVariation", Themes.Select(t => Child("Water" + t, tile.transform)).ToArray());
                    return tile;
                }).ToArray());
            }

            // The power-up logics tint the HUD's vignette.
            IngameUIManager hud = UnityEngine.Object.FindObjectOfType<IngameUIManager>();
            if (hud != null && UnityEngine.Object.FindObjectOfType<VignetteScript>() == null)
            {
                GameObject vignette = Ui("Vignette", hud.transform);
                Set(vignette.AddComponent<VignetteScript>(), "_vignetteImage", vignette.AddComponent<Image>());
            }
        }

        /// <summary>
        /// A theme's tile look, randomized when the tile is reset: grass and lava show one of two models (grass with its
        /// own texture and crack material, lava scrolling), desert a floor sprite, snow a texture.
        /// </summary>
        private static GameObject TileVisual(GameObject tile, string theme)
        {
            VisualRandomizer look;
            if (theme == "Grass" || theme == "Lava")
            {
                GameObjectRandomizer models = theme == "Grass" ? tile.AddComponent<GameObjectRandomizer>() : tile.AddComponent<GameObjectRandomizerVertical>();
                Set(models, "_objects", Enumerable.Range(0, 2).Select(i =>
                {
                    GameObject model = Child(theme + "Model" + i, tile.transform);
                    Renderer r = model.AddComponent<MeshRenderer>();
                    if (theme == "Lava") model.AddComponent<TextureOffset>();
                    else Set(Textured(model.AddComponent<TextureGrassRandomizer>(), r, model), "_texturesMission", Placeholders<Texture2D>(2).ToList<Texture>());
                    Set(model.AddComponent<CrackedMaterialChanger>(), "_renderers", new[] { r });
                    return model;
                }).ToList());
                look = models;
            }
            else if (theme == "Desert")
            {
                SpriteRandomizerFloor sprites = tile.AddComponent<SpriteRandomizerFloor>();
                Set(sprites, "_mainSprite", tile.AddComponent<SpriteRenderer>());
                Set(sprites, "_sprites", Placeholders<Sprite>(2).ToList());
                Set(sprites, "_spritesMission", Placeholders<Sprite>(2).ToList());
                look = sprites;
            }
            else look = Textured(tile.AddComponent<TextureRandomizer>(), tile.AddComponent<MeshRenderer>(), tile);
            Set(look, "_spritePossibilities", new System.Collections.Generic.List<int> { 1, 1 });
            Set(look, "_randomRotation", true);
            Set(look, "_applyDamageEffect", true);
            VisualTileItemRandomVisual item = tile.GetComponent<VisualTileItemRandomVisual>();
            VisualRandomizer placeholder = item != null ? Get<VisualRandomizer>(item, "_visualRandomizer") : null;
            if (item != null && (placeholder == null || placeholder.GetType() == typeof(VisualRandomizer)))
            {
                Set(item, "_visualRandomizer", look);
                if (placeholder != null && placeholder.transform != tile.transform) UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
            }
            EngineLoop.FillTree(tile);
            return tile;
        }

        private static T Textured<T>(T randomizer, Renderer renderer, GameObject model) where T : TextureRandomizer
        {
            Set(randomizer, "_mainRenderer", renderer);
            Set(randomizer, "_mainObject", model.transform);
            Set(randomizer, "_textures", Placeholders<Texture2D>(2).ToList<Texture>());
            return Set(randomizer, "_spritePossibilities", new System.Collections.Generic.List<int> { 1, 1 });
        }

        private static T Get<T>(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
