/*
 * Runs endless and mission games through GameRun, which boots the player in a fresh data folder
 * for each test, and checks the board's elements by spawning them on chosen cells and tapping
 * cells to move the hero. Most tests call StartEndless first. It taps play, waits for the InGame
 * scene, turns off random bombs and, unless asked otherwise, grid movement, and records the hero's
 * starting row. Cell then addresses cells by column and by row offset from that row. Step taps a
 * cell and gives the move 0.2 s. Bomb places a spawned bomb before handing it back, and each test
 * finishes by asserting that EngineLoop caught no exceptions.
 */
using System.Linq;
using Monetization;
using Rays;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The board's elements in an endless run: bombs, pickups on cells, power-ups; then the rules they rest on.</summary>
    public class InGameElementsTests : GameRun
    {
        private static GameManager Run { get { return GameManager.Instance; } }
        private static MainCharacter Hero { get { return GameManager.Instance.Character; } }
        /// <summary>
        /// Set by StartEndless and read by Cell, so Cell only works after StartEndless; tests that
        /// load InGame themselves never set it.
        /// </summary>
        private RowHandler _startRow;

        /// <summary>The main menu's play button starts the run; then the random bombs stop and (unless moving) the board holds still.</summary>
        private void StartEndless(bool moving = false)
        {
            // At most 20 one-second steps for the menus to reach the main menu, then one more
            // second before the play button is tapped.
            for (int i = 0; i < 20 && !(MenusController.Instance != null && MenusController.Instance.CurrentState.GetStateName() == "MainMenuState"); i++) EngineLoop.Run(1f);
            EngineLoop.Run(1f);
            Assert.True(Host.Player.Tap("playButton"));
            // Waits at most 10 s (20 half-second steps) for the InGame scene, then half a second
            // more before touching the board.
            for (int i = 0; i < 20 && SceneManager.GetActiveScene().name != "InGame"; i++) EngineLoop.Run(0.5f);
            EngineLoop.Run(0.5f);
            // Run is GameManager.Instance, so these flags are set only once the InGame scene is
            // up.
            Run.disableBombs = true;
            Run.disableGridMovement = !moving;
            // The hero's cell is a child of its row, so the parent's RowHandler is the starting
            // row that Cell counts offsets from.
            _startRow = Hero.CurrentCell.transform.parent.GetComponent<RowHandler>();
        }

        /// <summary>The cell at column of the hero's starting row (it starts in column 2), or of the row at offset from it (- toward the border).</summary>
        private HitAreaScript Cell(int column, int rowOffset = 0)
        {
            // Rows are sorted by descending z and looked up again on each call. Example: with rows
            // at z 4, 2 and 0 and the start row at z 2 (index 1), offset -1 gives the row at z 4
            // and offset 1 the row at z 0. An offset past either end throws.
            RowHandler[] rows = Object.FindObjectsOfType<RowHandler>().OrderBy(r => -r.transform.position.z).ToArray();
            return rows[System.Array.IndexOf(rows, _startRow) + rowOffset].GetHitArea(column);
        }

        /// <summary>
        /// The tap goes by the cell's object name and must hit something; 0.2 s lets the hero's
        /// move finish.
        /// </summary>
        private static void Step(HitAreaScript cell) { Assert.True(Host.Player.Tap(cell.name)); EngineLoop.Run(0.2f); }

        /// <summary>
        /// PlaceElement runs before the cast, and the cast throws if the element is not a
        /// BombScript.
        /// </summary>
        private static BombScript Bomb(SingleCellElement bomb) { bomb.PlaceElement(); return (BombScript)bomb; }

        /// <summary>
        /// True when any popup's child Text contains the given text, anywhere in it.
        /// </summary>
        private static bool PoppedUp(string text) { return Object.FindObjectsOfType<TextPopUp>().Any(p => p.GetComponentInChildren<Text>().text.Contains(text)); }

        [Fact]
        public void BombFusesLandsThenItsLineBreaksTheBushAndTheHeroStepsOutForACloseOne()
        {
            StartEndless();
            // A tree in column 0 of the hero's row, beside the bomb's column 1.
            _startRow.SpawnTree(Hero.CurrentCell.MatrixY, 0);
            // A horizontal bomb in column 1; 1.5 s is enough for it to land with its fuse running.
            BombScript bomb = Bomb(Cell(1).SpawnBombHorizontal(1, true));
            EngineLoop.Run(1.5f);
            Assert.True(bomb.Landed && bomb.IsActive);
            int score = ScoreManager.Instance.GetPoints();
            while (!Cell(1).IsDangerous) EngineLoop.Step(1f / 60f);
            HitAreaScript left = Hero.CurrentCell;
            // The hero starts in column 2, so this is the cell straight ahead of it, one row
            // toward the border.
            Assert.True(Host.Player.Tap(Cell(2, -1).name));
            EngineLoop.Run(0.1f);
            Assert.True(left.IsDangerous);
            Assert.True(Cell(0).IsSafe);
            Assert.False(Cell(1).HasBomb);
            Assert.False(Run.CharacterDead);
            // The popup is matched against the translated text, so the check holds in whatever
            // language is loaded.
            Assert.True(PoppedUp(LocalizationManager.Instance.GetTranslation("CLOSE_ONE")));
            // The close escape must add points on top of the score read before the blast.
            Assert.True(ScoreManager.Instance.GetPoints() > score);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InAMissionABlastOnTheHeroBringsOnTheNextSquadMember(bool nextShownDead)
        {
            // Waits only for the menus to exist, then loads InGame directly, so the mission mode
            // set below is the one the scene starts in.
            for (int i = 0; i < 20 && MenusController.Instance == null; i++) EngineLoop.Run(1f);
            EngineLoop.Run(2f);
            foreach (string id in new[] { "rc1", "rc2" }) GameData.currentGameData.UnlockCharacter(id);
            // rc1 in the first squad slot and rc2 in the second; the run starts with rc1.
            GameData.currentGameData.SquadSlots[0].AssignCharacter("rc1");
            GameData.currentGameData.SquadSlots[1].AssignCharacter("rc2");
            if (nextShownDead)
            {
                // A bought slot whose member died in an earlier run: the strip shows it dead, then selects it.
                GameData.currentGameData.SquadSlots[1].WasPurchased = true;
                GameData.currentGameData.GetCharacterAliveData("rc2").KillCharacter();
            }
            GameManager.currentGameMode = GameMode.MissionEasy;
            SceneManager.LoadScene("InGame");
            EngineLoop.Run(1f);
            Run.disableBombs = true;
            Assert.Equal("rc1", Hero.CurrentCharacterId);
            // A 3×3 bomb on the hero's own cell; 5 s covers the fuse and the blast.
            Bomb(Hero.CurrentCell.SpawnBombThreeByThree(1, true));
            EngineLoop.Run(5f);
            Assert.False(Run.CharacterDead);
            // The blast takes rc1 and the next slot's member carries on without a game over, even
            // when the strip showed that slot dead.
            Assert.Equal("rc2", Hero.CurrentCharacterId);
            Assert.False(GameData.currentGameData.GetCharacterAliveData("rc1").IsAlive);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PickupsOnCellsAreTakenByStepping_HolesAndWallsAreNotEntered()
        {
            StartEndless();
            int row = Hero.CurrentCell.MatrixY;
            // A high-value coin counts as 3 coins, as the asserts after the step show.
            Cell(1).SpawnCoin(CoinValues.HighValue, true);
            Cell(3).SpawnGem();
            Cell(2, 1).SpawnKey();
            // A hole in column 0 and a wall in column 4 of the hero's row, on either side of the
            // pickups.
            _startRow.SpawnHole(row, 0);
            _startRow.SpawnWall(row, 4, false);
            // SpawnSign reports whether the sign was placed; its text must then show the number
            // given.
            Assert.True(Cell(0, -1).SpawnSign(150));
            Cell(3, 1).SpawnIceCube();
            EngineLoop.Run(1f);
            Assert.Contains("150", Cell(0, -1).GetComponentInChildren<SignScript>().GetComponentInChildren<Text>().text);

            Step(Cell(1));
            Assert.Equal(3, Run.GetCoinsObtained());
            Assert.Equal("3", Find("endlessCoinsText").GetComponent<Text>().text);
            Assert.False(Cell(1).HasCoin());
            // From column 1 the hero taps the hole in column 0 and must not end up on it.
            Step(Cell(0));
            Assert.NotSame(Cell(0), Hero.CurrentCell);
            Step(Cell(3));
            Assert.False(Cell(3).HasGem());
            Assert.True(PoppedUp("+1"));
            // The wall in column 4 is tapped next and must not be entered either.
            Step(Cell(4));
            Assert.NotSame(Cell(4), Hero.CurrentCell);
            // The key's cell is not free while the key is on it and becomes free once the hero
            // takes it.
            Assert.False(Cell(2, 1).IsFree);
            Step(Cell(2, 1));
            Assert.True(Cell(2, 1).IsFree);
            // The ice cube freezes the bombs on the board (this one after the key, which defuses them).
            BombScript bomb = Bomb(Cell(0, 1).SpawnBombVertical(1, true));
            // The bomb gets 1.5 s to land before the ice cube is taken.
            EngineLoop.Run(1.5f);
            Step(Cell(3, 1));
            Assert.True(Cell(3, 1).IsFree);
            // Four more seconds without a blast: the bomb is still active on the board.
            EngineLoop.Run(4f);
            Assert.True(bomb.IsActive);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PlatesGiveGoldBombsThatRainCoins_FrozenBombsAndWalls()
        {
            StartEndless();
            // The coins plate sits next to the hero; stepping on it starts the coin countdown.
            Cell(1).SpawnPowerupCoins();
            Step(Cell(1));
            Assert.True(CoinCountdownLogic.Instance.CoinsActive);
            // Bombs spawned while the coin power runs come as gold bombs.
            BombScript gold = Bomb(Cell(3, -2).SpawnBombThreeByThree(1, true));
            Assert.True(gold.IsGoldBomb);
            // In 4 s the gold 3×3 goes off and leaves coins on its cells. Cell (4, -1) is one
            // column and one row from its centre at (3, -2), so it lies inside the 3×3 area. The
            // hero, at column 1 of row 0, is outside it.
            EngineLoop.Run(4f);
            Assert.False(gold.IsActive);
            Assert.True(Cell(3, -2).HasCoin() && Cell(4, -1).HasCoin());
            Assert.False(Run.CharacterDead);
            // Two seconds more, about 6.2 s after the plate was taken, the coin power has ended.
            EngineLoop.Run(2f);
            Assert.False(CoinCountdownLogic.Instance.CoinsActive);

            // A vertical bomb, left 1.5 s to land before the freeze plate is taken.
            BombScript bomb = Bomb(Cell(4, 1).SpawnBombVertical(1, true));
            EngineLoop.Run(1.5f);
            Cell(0).SpawnPowerupFreeze();
            Step(Cell(0));
            Assert.True(FreezeCountdownLogic.Instance.IsActive);
            EngineLoop.Run(4f);
            // After 4 s the frozen bomb has neither gone off nor left its cell.
            Assert.True(bomb.IsActive && Cell(4, 1).HasBomb);

            // Only walls standing on a cell (HitArea set) are counted, before and after the walls
            // plate.
            int walls = Object.FindObjectsOfType<WallScript>().Count(w => w.HitArea != null);
            Cell(1).SpawnPowerupWalls();
            Step(Cell(1));
            Assert.True(Object.FindObjectsOfType<WallScript>().Count(w => w.HitArea != null) > walls);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void OrbsGiveAShield_ThreeCubezillasMakeTheHeroGiantUntilABlastHitsIt()
        {
            StartEndless();
            Cell(1).SpawnShield();
            Step(Cell(1));
            // The orb gives exactly one shield, and its visual is added under the hero's visual
            // object.
            Assert.Equal(1, Hero.Gear.ShieldsNumber);
            Assert.NotNull(Hero.VisualCharacterReference.GetComponentInChildren<ShieldPowerUp>());

            // Three cubezilla orbs in row 1, columns 2 to 4; the hero takes them left to right,
            // one tap each.
            foreach (int column in new[] { 2, 3, 4 }) Cell(column, 1).SpawnPowerupCubezilla();
            foreach (int column in new[] { 2, 3, 4 }) Step(Cell(column, 1));
            Assert.True(CubezillaLogicManager.Instance.IsActive);
            Assert.True(Hero.OnCubezillaMode);
            // A cross bomb on the hero's giant cell. The hero survives, cubezilla mode ends and
            // the one shield is left, so the blast ends the giant mode and does not use up the
            // shield.
            Bomb(Hero.CurrentCell.SpawnBombCross(1, true));
            EngineLoop.Run(4f);
            Assert.False(Run.CharacterDead);
            Assert.False(Hero.OnCubezillaMode);
            Assert.Equal(1, Hero.Gear.ShieldsNumber);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ThreeSpeedOrbsBoostTheHeroOverTheBoardUntilItLands()
        {
            StartEndless();
            // Death is off, so nothing met during the 12-second boost ends the run.
            Run.disableDeath = true;
            // Speed orbs at (1, 0), (0, 0) and (0, -1), taken in that order.
            foreach (int column in new[] { 1, 0 }) Cell(column).SpawnPowerupSpeed();
            Cell(0, -1).SpawnPowerupSpeed();
            foreach (HitAreaScript cell in new[] { Cell(1), Cell(0), Cell(0, -1) }) Step(cell);
            Assert.True(Run.IsBoosting);
            Assert.True(SpeedBoostLogicManager.Instance.IsActive);
            // The board is set moving so the boost can run its course and the hero can land.
            Run.disableGridMovement = false;
            EngineLoop.Run(12f);
            Assert.False(Run.IsBoosting);
            // After landing, the hero's transform is a child of its current cell again.
            Assert.Same(Hero.CurrentCell.transform, Hero.transform.parent);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PowerUpsTreesAndIceCubesComeWithTheRowsWhileTheBoardMoves()
        {
            StartEndless(true);
            Run.disableDeath = true;
            // Each flag stays true once seen, so the loop can stop as soon as all three goals have
            // been met.
            bool grabbed = false, powerUp = false, tree = false;
            // Each ice cube seen on a cell, with where its row was last.
            var iceCubes = new System.Collections.Generic.Dictionary<IceCubeElement, float>();
            // The listener also counts an orb the hero takes before it is seen lying on a cell.
            Callback taken = () => grabbed = true;
            Messenger.AddListener(DodgeEventType.GrabbedPowerup, taken);
            // The finally block removes the listener even when an assert in the loop throws.
            try
            {
                // Frames of a tenth of a second, for some minutes of the run at most.
                for (int i = 0; i < 3000 && !(powerUp && tree && iceCubes.Count >= 4); i++)
                {
                    EngineLoop.Step(0.1f);
                    // A power-up counts once one lies on a cell (HitArea set) or once one has been
                    // grabbed.
                    powerUp |= grabbed || Object.FindObjectsOfType<PowerUpScript>().Any(p => p.HitArea != null);
                    tree |= Object.FindObjectsOfType<TreeObstacle>().Any(t => t.HitArea != null);
                    foreach (IceCubeElement cube in Object.FindObjectsOfType<IceCubeElement>().Where(c => c.GetComponentInParent<HitAreaScript>() != null))
                    {
                        // An untaken cube leaves with its row: it never comes back with the newest one.
                        float z = cube.transform.position.z;
                        // A cube whose z has jumped more than two row heights since the last frame
                        // would have come back at the far end of the board instead of leaving with
                        // its row.
                        Assert.False(iceCubes.TryGetValue(cube, out float last) && Mathf.Abs(z - last) > GameManager.GRID_ELEMENT_HEIGHT * 2);
                        iceCubes[cube] = z;
                    }
                }
            }
            finally { Messenger.RemoveListener(DodgeEventType.GrabbedPowerup, taken); }
            Assert.True(powerUp);
            Assert.True(tree);
            // The pool keeps making cubes after the first ones have gone.
            Assert.True(iceCubes.Count >= 4);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory, InlineData(PowerupType.Cubezilla), InlineData(PowerupType.SpeedBoost)]
        public void AMegaPowerUpComesAsItsSequenceOfOrbsOnSuccessiveRows_AMissedOrbEndsTheSequence(PowerupType type)
        {
            StartEndless();
            // GeneratePowerUp reports whether a sequence was placed.
            Assert.True(Run.GeneratePowerUp(type));
            PowerUpScript[] orbs = Object.FindObjectsOfType<PowerUpScript>().Where(p => p.HitArea != null).ToArray();
            // Each orb's row is taken relative to the lowest orb row and the results are sorted.
            // Example: orbs on rows 7, 8 and 9 give 0, 1, 2, one orb for each of three successive
            // rows.
            Assert.Equal(new[] { 0, 1, 2 }, orbs.Select(p => p.HitArea.MatrixY - orbs.Min(o => o.HitArea.MatrixY)).OrderBy(r => r));
            // The icons child under the mega power-up's own logic manager shows while its sequence
            // runs.
            GameObject icons = Find((type == PowerupType.Cubezilla ? "CubezillaLogicManager" : "SpeedBoostLogicManager") + "/icons");
            Assert.True(icons.activeInHierarchy);
            // One orb's row passes the border untaken.
            orbs[0].HitArea.GetComponentInParent<RowHandler>().ResetRow(true);
            Assert.False(icons.activeInHierarchy);
            // With no free cell on one of the rows, no sequence starts and no orb comes.
            HitAreaScript middle = orbs.Single(p => p.HitArea.MatrixY == orbs.Min(o => o.HitArea.MatrixY) + 1).HitArea;
            RowHandler full = middle.GetComponentInParent<RowHandler>();
            for (int c = 0; c < full.HitAreas.Count; c++) if (full.HitAreas[c].IsFree) full.SpawnWall(middle.MatrixY, c, false);
            // Orbs on cells are counted before the second try, so that try must add none.
            int placed = Object.FindObjectsOfType<PowerUpScript>().Count(p => p.HitArea != null);
            Assert.False(Run.GeneratePowerUp(type));
            Assert.False(icons.activeInHierarchy);
            Assert.Equal(placed, Object.FindObjectsOfType<PowerUpScript>().Count(p => p.HitArea != null));
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>A hero whose data shows a banner once it has its coins: each banner colour gives its power (the magnet pulls the coins in).</summary>
        [Theory, InlineData("gr1"), InlineData("br1"), InlineData("rr1")]
        public void ABannerOnCoinsTriggersItsPower(string id)
        {
            // The menus must exist before the character data is changed.
            for (int i = 0; i < 20 && MenusController.Instance == null; i++) EngineLoop.Run(1f);
            GameData.currentGameData.UnlockCharacter(id);
            GameData.currentGameData.SelectedCharacterId = id;
            Characters.CharacterData hero = GameData.currentGameData.SelectedCharacter;
            BannerType banner = hero.actionOnCoinCollectionBanner;
            StartEndless();
            // Brings the run's coins to one below the hero's requirement, so the single coin below
            // sets off the banner. Example: a requirement of 10 adds 9, and the stepped coin makes
            // 10.
            Run.IncreaseCoins(hero.actionCoinsRequirement - 1, true, Vector3.zero, CoinValues.LowValue);
            int coins = Run.GetCoinsObtained();
            Cell(1).SpawnCoin(CoinValues.LowValue, true);
            Step(Cell(1));
            // The banner pauses the game when it shows, and the game is running again one second
            // later.
            Assert.True(Run.GamePausedByBanner);
            EngineLoop.Run(1f);
            Assert.False(Run.GamePausedByBanner);
            // Green turns on the magnet, Blue the invulnerable countdown together with the gear
            // flag, and any other colour the time freeze.
            Assert.True(banner == BannerType.Green ? MagnetCountdownLogic.Instance.IsActive
                : banner == BannerType.Blue ? InvulnerableCountdownLogic.Instance.IsActive && Hero.Gear.Invulnerable : TimeFreezeCountdownLogic.Instance.IsActive);
            // This coin lies far from the hero at (1, 0). Only the magnet brings it in within a
            // second, so Green expects 2 more coins and the others 1.
            Cell(4, 1).SpawnCoin(CoinValues.LowValue, true);
            EngineLoop.Run(1f);
            Assert.Equal(coins + (banner == BannerType.Green ? 2 : 1), Run.GetCoinsObtained());
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// A red common's banner comes on its own in the run and spins the roulette of its guards (rc2 is the one unlocked):
        /// a tap on it picks the guard, who takes the hero's place until hit. With no guard it shows a message that the tap hides.
        /// </summary>
        [Theory, InlineData(true), InlineData(false)]
        public void ARedCommonsBannerSpinsTheRouletteOfItsGuards_ATapOnItPicksTheGuard(bool guard)
        {
            for (int i = 0; i < 20 && MenusController.Instance == null; i++) EngineLoop.Run(1f);
            // rc2 is unlocked only in the guard case.
            foreach (string id in guard ? new[] { "rc1", "rc2" } : new[] { "rc1" }) GameData.currentGameData.UnlockCharacter(id);
            GameData.currentGameData.SelectedCharacterId = "rc1";
            StartEndless();
            // Ten seconds of play for the banner to come on its own.
            EngineLoop.Run(10f);
            // With a guard the roulette spins; with none only the title with the message shows.
            Assert.Equal(guard, Active("guardsRoulette"));
            Assert.Equal(!guard, Active("guardsTitle"));
            // Unlike the coin banners, this one leaves the game running.
            Assert.False(Run.GamePausedByBanner);
            // After the tap, 2.5 s lets the roulette settle.
            Assert.True(Host.Player.Tap("guardsContainer"));
            EngineLoop.Run(2.5f);
            Assert.Equal(guard, Active("guardsTitle"));
            if (guard)
            {
                Assert.Equal("Long live the queen!", Find("guardsTitle").GetComponent<Text>().text);
                Assert.Equal("rc2", Hero.CurrentCharacterId);
                // Hit, the guard leaves the hero's place to the selected character.
                Hero.OnBombHit();
                EngineLoop.Run(1.5f);
                Assert.Equal("rc1", Hero.CurrentCharacterId);
                Assert.False(Run.CharacterDead);
            }
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ACommonHeroBuysShieldsBeforeTheRun_NotWithoutTheGems()
        {
            for (int i = 0; i < 20 && MenusController.Instance == null; i++) EngineLoop.Run(1f);
            EngineLoop.Run(2f);
            GameData.currentGameData.UnlockCharacter("rc1");
            GameData.currentGameData.SelectedCharacterId = "rc1";
            // 100 coins are added, yet the shield button stays disabled, since shields are paid in
            // gems.
            InventoryController.Instance.UpdateInventory(100, InventoryItemType.Coins, "", "", false);
            StartEndless();
            Assert.Equal("rc1", Hero.CurrentCharacterId);
            Assert.False(Find("EndlessBuyShields1").GetComponent<Button>().interactable);
            // The tap still reaches the button and returns true, but no shield is bought.
            Assert.True(Host.Player.Tap("EndlessBuyShields1"));
            Assert.Equal(0, Hero.Gear.ShieldsNumber);
            InventoryController.Instance.UpdateInventory(100, InventoryItemType.Gems, "", "", false);
            int gems = GameData.currentGameData.GemsBalance;
            // The scene is reloaded so the button is set up with the new gem balance.
            SceneManager.LoadScene("InGame");
            EngineLoop.Run(1f);
            Assert.True(Find("EndlessBuyShields1").GetComponent<Button>().interactable);
            Assert.True(Host.Player.Tap("EndlessBuyShields1"));
            Assert.Equal(1, Hero.Gear.ShieldsNumber);
            // One shield costs 50 gems.
            Assert.Equal(gems - 50, GameData.currentGameData.GemsBalance);
        }

        // The rules the jobs rest on.

        [Theory, InlineData(false), InlineData(true)]
        public void ABlastOnTheHerosCellUsesUpTheShieldElseKillsTheHero(bool shield)
        {
            StartEndless();
            // The shield is added and then activated before the blast.
            if (shield) { Hero.Gear.AddShield(); Hero.Gear.ActivateShield(); }
            Bomb(Hero.CurrentCell.SpawnBombThreeByThree(1, true));
            EngineLoop.Run(5f);
            Assert.Equal(!shield, Run.CharacterDead);
            // Either way no shield is left: the shield is used up, or the hero dies without one.
            Assert.Equal(0, Hero.Gear.ShieldsNumber);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void CoinsOfTheRunAreAddedToTheBalanceWhenItEndsAndSaved_DoubleCoinsDoubleThemOnce()
        {
            StartEndless();
            // Registers the double-coins purchase by its SKU id.
            GameData.currentGameData.AddNewPurchase(SkusData.Instance.GetSku(MoneySkus.SKU_DOUBLE_COUNS).GetId());
            int balance = GameData.currentGameData.CoinsBalance;
            Cell(1).SpawnCoin(CoinValues.MidValue, true);
            Step(Cell(1));
            // Coins taken in the run are not added to the balance while the run goes on.
            Assert.Equal(balance, GameData.currentGameData.CoinsBalance);
            // The hit kills the hero; 2 s later the continue offer is open.
            Hero.OnBombHit(true);
            EngineLoop.Run(2f);
            Assert.True(Host.Player.Tap("continueCancelButton"));
            // Declining ends the run and adds the mid-value coin's 2 coins, doubled once: balance
            // + 4.
            Assert.Equal(balance + 2 * 2, GameData.currentGameData.CoinsBalance);
            EngineLoop.Run(1f);
            // One more second for the balance to be saved before it is read and the player is
            // restarted.
            int saved = GameData.currentGameData.CoinsBalance;
            Restart();
            for (int i = 0; i < 20 && !(MenusController.Instance != null && MenusController.Instance.CurrentState.GetStateName() == "MainMenuState"); i++) EngineLoop.Run(1f);
            // After a restart on the same data folder, the saved balance is loaded again.
            Assert.Equal(saved, GameData.currentGameData.CoinsBalance);
        }
    }
}
