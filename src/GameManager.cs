/*
 * Runs one play session of the InGame scene. Start hands the static currentGameMode to StartMode,
 * which loads that mode's waves (or the built-in XML), clears the run state and calls StartGame to
 * lay out the rows, the character and the HUD. Each Update while nothing pauses the run ramps the
 * speed, scrolls the rows toward +z, recycles the row that passes the border, counts meters, moves
 * the wave on and fires attacks: designed patterns from BombsExperiencesController first, else the
 * wave's random bombs on its tempo. Any change to the board only sets a dirty flag, and Update
 * rebuilds the danger matrix at most once per frame. A death offers one continue before EndRun
 * pays the rewards and shows game over; in a mission the third key ends the run through the level
 * cleared screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Monetization;
using Rays;

/// <summary>
/// Run controller of the InGame scene: starts a mode, scrolls the board rows toward the border,
/// feeds the waves and bomb patterns, keeps the danger matrix and ends the run with the game over,
/// continue or level cleared screens.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Constants

    public const float GRID_ELEMENT_WIDTH = 2f;
    /// <summary>
    /// Row spacing along z. Rows sit at z = -i times this value, row 0 is recycled once it passes z
    /// &gt; this value, and scrolled distance is divided by it to count meters, so 10 units
    /// scrolled is 5 meters.
    /// </summary>
    public const float GRID_ELEMENT_HEIGHT = 2f;

    /// <summary>
    /// BuildGrid gives MatrixData one full set of rows for each stage, and RefreshMatrixData clamps
    /// any stage it is given to 0..2.
    /// </summary>
    private const int MATRIX_STAGES = 3;
    /// <summary>
    /// Passed to every bomb and enemy spawn, whether from a wave or from a pattern line.
    /// </summary>
    private const int BOMB_TEMPO_MULTIPLIER = 1;
    /// <summary>
    /// The mission's target: collecting this many keys starts MissionWonRoutine, and it is also the
    /// progress bar's total.
    /// </summary>
    private const int KEYS_TO_CLEAR_MISSION = 3;
    /// <summary>
    /// DeathRoutine offers the continue popup only while _continuesUsed is below this value, so
    /// with 1 a run can be continued once.
    /// </summary>
    private const int MAX_CONTINUES = 1;
    /// <summary>
    /// GetContinueCost multiplies this by the continues already used plus one. With one continue
    /// allowed the cost offered is always 5 gems.
    /// </summary>
    private const int CONTINUE_BASE_GEM_COST = 5;
    /// <summary>
    /// Coins asked for by a coin rain pattern line. SpawnCollectables allows four tries per coin,
    /// so up to 40 tries here.
    /// </summary>
    private const int COIN_RAIN_AMOUNT = 10;
    /// <summary>
    /// GenerateWalls places at most this many walls and gives up after three times as many tries
    /// (12).
    /// </summary>
    private const int WALLS_PER_POWERUP = 4;
    /// <summary>
    /// Used only when the wave's coin status has no case of its own: each populated row then gets a
    /// random coin half the time, and every row does while boosting.
    /// </summary>
    private const float COINS_ROW_PROBABILITY = 0.5f;
    /// <summary>
    /// Checked once per populated row against Random.Range(0, 1), and only outside boosts and boss
    /// battles, so about one row in twenty gets a tree.
    /// </summary>
    private const float TREES_ROW_PROBABILITY = 0.05f;
    /// <summary>
    /// Unlike holes, walls and trees, ice cubes are also rolled during boosts and boss battles.
    /// </summary>
    private const float ICE_CUBES_ROW_PROBABILITY = 0.02f;
    // The orbs a mega power-up's sequence counts (NEEDED_COUNTER of its manager).
    private const int MEGA_POWERUP_ORBS = 3;
    /// <summary>
    /// Replaces the wave speed while boosting. At 2 units per row this is 12.5 meters per second,
    /// so a 50 meter boost lasts about 4 seconds.
    /// </summary>
    private const float BOOST_UNITS_PER_SECOND = 25f;
    /// <summary>
    /// Wait between the character dying and the continue offer, or the game over screen when no
    /// offer is made.
    /// </summary>
    private const float DEATH_SEQUENCE_TIME = 1.5f;
    /// <summary>
    /// How long the continue popup is offered, passed straight to ContinuePlayingPopup.
    /// </summary>
    private const float CONTINUE_OFFER_TIME = 5f;
    /// <summary>
    /// Invulnerability after a continue, so the revived character is not hit again on the cell
    /// where it died.
    /// </summary>
    private const float CONTINUE_INVULNERABLE_TIME = 2f;
    /// <summary>
    /// Wait between the third key and the level cleared screen. MissionWonRoutine keeps the
    /// character invulnerable for one second longer than this.
    /// </summary>
    private const float MISSION_WON_DELAY = 1.5f;
    /// <summary>
    /// Ending name reported in analytics when a mission run ends through game over rather than a
    /// win.
    /// </summary>
    private const string MISSION_FAILED_ENDING = "MissionFailed";

    /// <summary>
    /// Used when no GameModeData matches the mode: two looping waves of mixed bombs.
    /// </summary>
    private const string DEFAULT_WAVES_XML =
        "<gamemode>" +
        "<wave speed=\"3\" tempo=\"3\" bombs_time=\"3\" bomb_min=\"1\" bomb_max=\"2\" wave_duration=\"30\" holes_rate=\"5\" walls_rate=\"10\" coins_value=\"LowValue\" loop_tag=\"Init\">" +
        "<attack probability=\"50\" attack_type=\"Verticals\"/><attack probability=\"50\" attack_type=\"Horizontals\"/></wave>" +
        "<wave speed=\"4\" tempo=\"2\" bombs_time=\"3\" bomb_min=\"2\" bomb_max=\"3\" wave_duration=\"30\" holes_rate=\"5\" walls_rate=\"10\" coins_value=\"MidValue\" loop_tag=\"End\">" +
        "<attack probability=\"25\" attack_type=\"Circles\"/><attack probability=\"25\" attack_type=\"Crossed\"/>" +
        "<attack probability=\"25\" attack_type=\"Verticals\"/><attack probability=\"25\" attack_type=\"Horizontals\"/></wave>" +
        "</gamemode>";

    /// <summary>
    /// Walls and holes go in first so the bomb pass can stop blast rays at walls.
    /// </summary>
    private static readonly SingleCellElement.GameElementType[] MATRIX_REFRESH_ORDER =
    {
        SingleCellElement.GameElementType.Wall,
        SingleCellElement.GameElementType.Hole,
        SingleCellElement.GameElementType.PressurePlate_Walls,
        SingleCellElement.GameElementType.PressurePlate_Freeze,
        SingleCellElement.GameElementType.PressurePlate_Coins,
        SingleCellElement.GameElementType.PressurePlate_SolidWalls,
        SingleCellElement.GameElementType.BoostPowerUp,
        SingleCellElement.GameElementType.CubezillaPoweUp,
        SingleCellElement.GameElementType.Player,
        SingleCellElement.GameElementType.Bomb
    };

    #endregion

    #region Statics

    /// <summary>
    /// Set by Awake on every manager that wakes, so a newly loaded scene's manager replaces the
    /// previous reference.
    /// </summary>
    private static GameManager _instance;

    /// <summary>
    /// Static, so it keeps its value across scene loads: it is set before the InGame scene loads
    /// and Start hands it to StartMode.
    /// </summary>
    public static Rays.GameMode currentGameMode = Rays.GameMode.Endless;
    /// <summary>
    /// Multiplies the current wave's speed in UpdateSpeed, on top of the selected character's own
    /// speed multiplier.
    /// </summary>
    public static float SPEED_MULTIPLIER = 1f;
    /// <summary>
    /// Time for the scroll speed to ramp from zero to the wave speed, counted from the start of the
    /// run. Zero or less gives full speed at once.
    /// </summary>
    public static float SECONDS_TO_REACH_FULL_SPEED = 2f;
    public static bool defusableBombs = false;
    /// <summary>
    /// Only has an effect outside endless mode, where IsInStaticMission then stops the grid from
    /// scrolling.
    /// </summary>
    public static bool staticMissions = false;
    /// <summary>
    /// This class reads only its count, as the revivedCharacters analytics value.
    /// </summary>
    public static List<string> RecentlyRevivedIds = new List<string>();

    /// <summary>
    /// A destroyed manager stays referenced (and compares equal to null), so objects disabled while
    /// the scene unloads can still unsubscribe. The scene is searched only before any manager woke.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (ReferenceEquals(_instance, null))
            {
                // FindObjectOfType gives null when the scene holds no manager, and the next call
                // then searches again.
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    #endregion

    #region Serialized

    public int rowWidth = 5;
    /// <summary>
    /// Number of rows built once in BuildGrid. It also places the start row at a third of the
    /// count: 10 rows start the character on row 3.
    /// </summary>
    public int numberOfRows = 10;
    public int staticMissionColumns = 5;

    public bool disableBombs = false;
    public bool disableHazards = false;
    public bool disablePositiveElements = false;
    public bool disableDeath = false;
    /// <summary>
    /// Stops only the scrolling in Update; waves, attacks and power-up progress still run.
    /// </summary>
    public bool disableGridMovement = false;

    [SerializeField] private MainCharacter _character;
    [SerializeField] private IngameUIManager _ingameUIManager;
    [SerializeField] private GameOverScreen _gameOverScreen;
    [SerializeField] private LevelClearedScreen _levelClearedScreen;
    [SerializeField] private MissionProgressBar _missionProgressBar;
    /// <summary>
    /// Each instance must carry a RowHandler, which BuildGrid reads at once for its hit areas.
    /// </summary>
    [SerializeField] private GameObject _rowPrefab;
    /// <summary>
    /// Optional: without it the rows are parented to this object.
    /// </summary>
    [SerializeField] private Transform _gridContainer;
    /// <summary>
    /// The first entry whose GameplayModeType matches the mode is used; later matches are ignored.
    /// </summary>
    [SerializeField] private GameModeData[] _gameModesData;

    #endregion

    #region Variables

    /// <summary>
    /// Called with true by Pause and with false once play resumes after the countdown; banner
    /// pauses do not call it.
    /// </summary>
    public System.Action<bool> onGamePaused;

    /// <summary>
    /// Ordered by distance to the border: index 0 is the next row to pass it and the last index the
    /// newest row. Indices are also the matrix row numbers.
    /// </summary>
    private List<RowHandler> _rows;
    /// <summary>
    /// Filled only when the rows are first built. Rows are reused afterwards, so this set stays the
    /// same for the manager's lifetime.
    /// </summary>
    private HashSet<HitAreaScript> _gridHitAreas;
    /// <summary>
    /// Either the matched GameModeData's own Waves list or the cached fallback list, so it is
    /// shared with them rather than copied.
    /// </summary>
    private List<AttackWave> _waves;
    private List<AttackWave> _fallbackWaves;
    private int _currentWaveIndex;
    /// <summary>
    /// Time spent in the current wave. It only runs once the shield offer has closed and never
    /// during a boss battle.
    /// </summary>
    private float _waveTime;
    /// <summary>
    /// Time since the last wave attack, reset to zero on each attack and whenever a wave starts or
    /// the shield offer closes.
    /// </summary>
    private float _attackTime;
    /// <summary>
    /// Sum of the delay lines of the running pattern. UpdateAttacks counts it down and runs no
    /// pattern line or attack until it reaches zero.
    /// </summary>
    private float _experienceDelay;
    /// <summary>
    /// Run time used for the speed ramp. A continue does not reset it, so play resumes at full wave
    /// speed.
    /// </summary>
    private float _runTime;
    private float _currentUnitsPerSecond;
    /// <summary>
    /// Total units the rows have scrolled in this run.
    /// </summary>
    private float _distanceUnits;
    /// <summary>
    /// Meters already passed to OnMeterTravelled; MoveGrid catches it up to the distance one meter
    /// at a time.
    /// </summary>
    private int _metersReported;

    private bool _gameInProgress;
    private bool _runEnded;
    private bool _characterDead;
    private bool _gamePausedByBanner;
    private bool _gamePausedByPowerUp;
    /// <summary>
    /// Holds back wave time, attacks and power-up generation while the shield offer is open.
    /// Cleared at the start of a run and by a later wave that shows the offer again.
    /// </summary>
    private bool _shieldPurchaseEnded;
    private bool _bossBattleInProgress;
    /// <summary>
    /// Set by anything that changes the board; Update then rebuilds the matrix once and
    /// RefreshMatrixData clears the flag.
    /// </summary>
    private bool _matrixDirty;
    /// <summary>
    /// Matrix stage in use, kept in 0..MATRIX_STAGES-1 by RefreshMatrixData.
    /// </summary>
    private int _levelStage;

    /// <summary>
    /// True from Boost until OnBoostLanded. While it is set no hazards or power-ups are generated
    /// and wave attacks stop.
    /// </summary>
    private bool _isBoosting;
    /// <summary>
    /// True between FinishBoost and the landing: the boost speed and the meter counting stop, but
    /// _isBoosting stays set until the character lands.
    /// </summary>
    private bool _boostLanding;
    /// <summary>
    /// Meters of boost asked for; OnMeterTravelled ends the boost on the first whole meter count
    /// that reaches it.
    /// </summary>
    private float _boostTargetMeters;
    private int _boostMeters;

    /// <summary>
    /// Both stay -1 until GetStartCell runs. They then follow SetCurrentPlayerPosition and are the
    /// origin of pattern bombs placed relative to the character.
    /// </summary>
    private int _playerRow = -1;
    private int _playerColumn = -1;

    private int _coinsObtained;
    private int _gemsObtained;
    private int _closeOnes;
    private int _powerupsObtained;
    private int _moves;
    private int _keysCollected;
    private int _continuesUsed;
    /// <summary>
    /// The row that holds the mission key, so that recycling or collecting it clears
    /// MissionKeysManager.KeyOnBoard and another key can spawn.
    /// </summary>
    private RowHandler _keyRow;
    /// <summary>
    /// Coin value for new coins. StartWave changes it only when the wave names a coin type other
    /// than None.
    /// </summary>
    private CoinValues _latestCoinsValue = CoinValues.LowValue;

    #endregion

    #region Properties

    public MainCharacter Character { get { return _character; } }
    public IngameUIManager IngameUIManager { get { return _ingameUIManager; } }
    public bool GameInProgress { get { return _gameInProgress; } }
    public bool CharacterDead { get { return _characterDead; } }
    /// <summary>
    /// Pause screen state only; banner and power-up pauses have flags of their own, and Update
    /// stops for any of them.
    /// </summary>
    public bool GamePaused { get; private set; }
    public bool GamePausedByBanner { get { return _gamePausedByBanner; } }
    /// <summary>
    /// Settable from outside, and any true value stops Update entirely, rows included.
    /// </summary>
    public bool GamePausedByPowerUp { get { return _gamePausedByPowerUp; } set { _gamePausedByPowerUp = value; } }
    public bool IsBoosting { get { return _isBoosting; } }
    public bool BossBattleInProgress { get { return _bossBattleInProgress; } }
    public float CurrentUnitsPerSecond { get { return _currentUnitsPerSecond; } }
    public int LevelStage { get { return _levelStage; } }
    public CoinValues LatestCoinsValue { get { return _latestCoinsValue; } }

    public AttackWave CurrentWave
    {
        get
        {
            if (_waves != null && _waves.Count > 0)
            {
                // The index is clamped, so an index past the end reads the last wave instead of
                // throwing.
                return _waves[Mathf.Clamp(_currentWaveIndex, 0, _waves.Count - 1)];
            }
            // No waves loaded yet: the first built-in wave stands in, so speed and tempo reads
            // never fail.
            return GetFallbackWaves()[0];
        }
    }

    /// <summary>
    /// Any mode other than Endless is treated as a mission: keys, mission HUD and mission results.
    /// </summary>
    private bool IsEndless { get { return currentGameMode == Rays.GameMode.Endless; } }

    #endregion

    #region Unity

    /// <summary>
    /// No duplicate check: the newest manager simply takes over the static reference.
    /// </summary>
    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        // Giant mode follows the Cubezilla power: the character grows when it starts and shrinks when it ends.
        if (CubezillaLogicManager.Instance != null)
        {
            // The observer receives the power-up type and whether it became active; the handler
            // only reads the flag.
            CubezillaLogicManager.Instance.AddOberver(OnCubezillaStateChanged);
        }
        // Paired with the removal in OnDestroy, so a destroyed manager is not called when another
        // scene's exit fires.
        Messenger.AddListener(DodgeEventType.ExitGameToMainMenu, OnExitToMainMenu);
        // The run starts at once with the mode chosen before the scene loaded.
        StartMode(currentGameMode);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener(DodgeEventType.ExitGameToMainMenu, OnExitToMainMenu);
    }

    private void OnCubezillaStateChanged(PowerupType pType, bool pActive)
    {
        if (pActive)
        {
            // The empty callback means nothing waits for the grow animation to finish.
            _character.EnterCubezillaMode(delegate { });
        }
        else if (_character.OnCubezillaMode)
        {
            // Shrinking is only asked for when the character really is in Cubezilla mode, so an
            // end notice without a start does nothing.
            _character.EndCubezillaMode(delegate { });
        }
    }

    private void OnApplicationPause(bool pPaused)
    {
        // The game pauses when the app goes to the background mid-run, and coming back does not
        // resume it: the player has to leave the pause screen.
        if (pPaused && _gameInProgress && !_characterDead && !GamePaused)
        {
            Pause();
        }
    }

    private void Update()
    {
        // Any pause source, a death or a finished run freezes all of the run logic below, speed
        // ramp included.
        if (!_gameInProgress || _characterDead || GamePaused || _gamePausedByBanner || _gamePausedByPowerUp)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        // Scaled time, so time scale changes slow the run, the ramp and the waves together.
        _runTime += deltaTime;
        // The speed is worked out before moving, so the first frame of a boost already moves at
        // boost speed.
        UpdateSpeed();

        if (!IsInStaticMission() && !disableGridMovement)
        {
            // Units for this frame: at 4 units per second and 0.02 s per frame the rows move 0.08
            // units.
            MoveGrid(_currentUnitsPerSecond * deltaTime);
        }

        if (PowerupSpawnLogic.Instance != null)
        {
            // Power-up timing advances every unpaused frame, also during boosts and the shield
            // offer; only the generation in PopulateRow is gated.
            PowerupSpawnLogic.Instance.ReportProgress(deltaTime, GameData.currentGameData.SelectedCharacter.characterType);
        }

        // The wave is moved on before the attacks, so an attack in this frame already uses the new
        // wave's tempo and bombs.
        UpdateWave(deltaTime);
        UpdateAttacks(deltaTime);

        if (_matrixDirty)
        {
            // Board changes made during this frame are folded into one matrix rebuild here.
            RefreshMatrixData(_levelStage);
        }
    }

    #endregion

    #region Start

    /// <summary>
    /// Starts (or restarts in place) the given mode: end screens are closed, its waves loaded and
    /// the run begins.
    /// </summary>
    public void StartMode(Rays.GameMode pMode)
    {
        // Stored in the static field first so the environment and the HUD read the new mode during
        // StartGame.
        currentGameMode = pMode;

        if (_gameOverScreen != null)
        {
            _gameOverScreen.Hide(false);
        }
        if (_levelClearedScreen != null)
        {
            _levelClearedScreen.Hide();
        }
        if (ContinuePlayingPopup.Instance != null)
        {
            ContinuePlayingPopup.Instance.Hide();
        }

        // Waves are loaded before the reset because ResetVariables sets the wave index to 0, and
        // StartGame reads the waves at once.
        LoadGameModeData(pMode);
        ResetVariables();
        StartGame();
    }

    public void ResetVariables()
    {
        // Stops a pending DeathRoutine or MissionWonRoutine from an earlier run, which would
        // otherwise end or win the new run later.
        StopAllCoroutines();

        _gameInProgress = false;
        _runEnded = false;
        _characterDead = false;
        GamePaused = false;
        _gamePausedByBanner = false;
        _gamePausedByPowerUp = false;
        _shieldPurchaseEnded = false;
        _bossBattleInProgress = false;
        _isBoosting = false;
        _boostLanding = false;

        _currentWaveIndex = 0;
        _waveTime = 0f;
        _attackTime = 0f;
        _experienceDelay = 0f;
        _runTime = 0f;
        _currentUnitsPerSecond = 0f;
        _distanceUnits = 0f;
        _metersReported = 0;
        _levelStage = 0;

        _coinsObtained = 0;
        _gemsObtained = 0;
        _closeOnes = 0;
        _powerupsObtained = 0;
        _moves = 0;
        _keysCollected = 0;
        _continuesUsed = 0;
        _keyRow = null;
        // Coins stay low value until a wave names another coin type.
        _latestCoinsValue = CoinValues.LowValue;

        if (ScoreManager.Instance != null)
        {
            ScoreManager.Instance.Reset();
        }
        if (PowerupSpawnLogic.Instance != null)
        {
            PowerupSpawnLogic.Instance.ResetProbabilities();
        }
        if (BombsExperiencesController.Instance != null)
        {
            BombsExperiencesController.Instance.ClearAllExperiences();
        }
        if (BossController.Instance != null)
        {
            BossController.Instance.ResetBossLevel();
        }
        if (MissionKeysManager.Instance != null)
        {
            MissionKeysManager.Instance.KeyOnBoard = false;
        }
        // Clears BombScript's static enemy flags, which outlive the run because they are static.
        BombScript.ResetAllEnemiesFlags();
    }

    /// <summary>
    /// Sets the board, the squad's character and the HUD for a new run, then starts it. The bombs
    /// wait for EndedShieldPurchase, which the HUD calls once the shield offer closes.
    /// </summary>
    public void StartGame()
    {
        // StartGame can be called without StartMode, so the waves are loaded here when nothing has
        // loaded them yet.
        if (_waves == null)
        {
            LoadGameModeData(currentGameMode);
        }

        // Balances from before the run are kept so later screens can compare them with the
        // balances once the rewards are paid.
        GameData.currentGameData.OldCoinsBalance = GameData.currentGameData.CoinsBalance;
        GameData.currentGameData.OldGemsBalance = GameData.currentGameData.GemsBalance;

        // The environment comes first: the rows' tiles read it when they are reset.
        if (IsEndless)
        {
            // Endless runs pick their starting environment from the selected character's type.
            EnvironmentController.Instance.SetInitialState(GameData.currentGameData.SelectedCharacter.characterType);
        }
        else
        {
            // Missions map the mode to a fixed environment and show the matching background.
            EnvironmentController.EnvironmentState state = EnvironmentController.Instance.FromGameModeToEnvironmentState(currentGameMode);
            EnvironmentController.Instance.SetInitialState(state);
            if (MissionBackgroundManager.Instance != null)
            {
                MissionBackgroundManager.Instance.SetBackground(state);
            }
        }

        // The rows are laid out before StartWave so the first wave's coin value is set before any
        // row is populated.
        BuildGrid();
        StartWave(0);

        _character.ResetGameElement();
        _character.StartGame();
        // GetStartCell also sets _playerRow and _playerColumn, which the populate loop below
        // depends on.
        _character.Relocate(GetStartCell(), true, false);
        // The character's cell is written into the matrix before anything spawns, so no spawn
        // lands on it.
        RefreshMatrixData(_levelStage);

        Characters.CharacterData character = GameData.currentGameData.SelectedCharacter;
        if (UniqueEffectsManager.Instance != null)
        {
            UniqueEffectsManager.Instance.ResetManager();
            if (character.actionOnCoinCollectionEnable)
            {
                // Characters with a coin collection action get a counter that fires their banner
                // after the required number of coins.
                UniqueEffectsManager.Instance.InitCoinsCounter(character.actionOnCoinCollectionBanner, character.actionCoinsRequirement);
            }
        }

        // The HUD coin counter starts at zero; the counting field was already cleared in
        // ResetVariables.
        _ingameUIManager.UpdateCoins(0);
        if (IsEndless)
        {
            _ingameUIManager.KeysObtainedHud.Hide();
            AudioManager.Instance.StartEndlessMusic();
        }
        else
        {
            _ingameUIManager.KeysObtainedHud.ResetUI();
            _ingameUIManager.KeysObtainedHud.Show();
            if (_missionProgressBar != null)
            {
                _missionProgressBar.SetTotalAmount(KEYS_TO_CLEAR_MISSION);
                _missionProgressBar.SetCurrentAmount(0);
            }
            AudioManager.Instance.StartMissonMusic();
        }

        // The run counts as started before the HUD opens, so an EndedShieldPurchase call coming
        // straight from it finds a live run.
        _gameInProgress = true;
        // Cleared before ShowIngameUI, not after, so an immediate EndedShieldPurchase call is not
        // overwritten.
        _shieldPurchaseEnded = false;
        // May call EndedShieldPurchase straight away when no shield slots are offered.
        ShowIngameUI(true);

        // Listeners hear of the new run before any row gets content.
        Messenger.Broadcast(DodgeEventType.StartGame);

        // Rows ahead of the character start with content.
        for (int i = _playerRow + 2; i < _rows.Count; i++)
        {
            // Rows from two past the character onward get content. With 10 rows and the character
            // on row 3, rows 5 to 9 are filled and rows 0 to 4 start empty.
            PopulateRow(i);
        }
        // Matrix rebuilt again so it holds everything the populate loop spawned.
        RefreshMatrixData(_levelStage);
    }

    private void LoadGameModeData(Rays.GameMode pMode)
    {
        // Cleared first, so a matching entry that fails to load falls back to the built-in waves
        // instead of keeping the last mode's waves.
        _waves = null;

        if (_gameModesData != null)
        {
            for (int i = 0; i < _gameModesData.Length; i++)
            {
                if (_gameModesData[i] != null && _gameModesData[i].GameplayModeType == pMode)
                {
                    // Loaded again on every start, then used only when loading succeeded and gave
                    // at least one wave.
                    _gameModesData[i].LoadData();
                    if (_gameModesData[i].IsLoaded && _gameModesData[i].Waves.Count > 0)
                    {
                        // The wave probabilities are reset so a replayed mode does not continue
                        // from the last run's attack picks.
                        _gameModesData[i].ResetProbabilities();
                        _waves = _gameModesData[i].Waves;
                    }
                    // Stops at the first entry for the mode even when it gave no waves, so any
                    // later entry for the same mode is never tried.
                    break;
                }
            }
        }

        if (_waves == null)
        {
            // Any mode without usable data plays the two built-in looping waves.
            _waves = GetFallbackWaves();
        }
    }

    private List<AttackWave> GetFallbackWaves()
    {
        // The XML is parsed once per manager and the list reused by later runs and by CurrentWave.
        if (_fallbackWaves == null)
        {
            XMLReader reader = new XMLReader(DEFAULT_WAVES_XML);
            // Reads every wave tag under the gamemode root, in document order, which is also the
            // wave order.
            List<XMLTag> waves = reader.Children["gamemode"].ChildrenList["wave"];
            _fallbackWaves = new List<AttackWave>();
            for (int i = 0; i < waves.Count; i++)
            {
                _fallbackWaves.Add(new AttackWave(waves[i]));
            }
        }
        return _fallbackWaves;
    }

    /// <summary>
    /// Rows are made once and reused: row 0 is next to the border the grid scrolls toward (+z),
    /// the last row is the newest one.
    /// </summary>
    private void BuildGrid()
    {
        // The rows, hit area set and matrix rows are created only on the first call; later runs
        // reuse them.
        if (_rows == null)
        {
            _rows = new List<RowHandler>();
            _gridHitAreas = new HashSet<HitAreaScript>();
            Transform parent = _gridContainer != null ? _gridContainer : transform;

            for (int i = 0; i < numberOfRows; i++)
            {
                GameObject rowObject = Instantiate(_rowPrefab) as GameObject;
                rowObject.transform.SetParent(parent, false);
                // Row i starts at z = -2i: row 0 at 0, row 9 at -18, so the newest row is furthest
                // from the border.
                rowObject.transform.localPosition = new Vector3(0f, 0f, -i * GRID_ELEMENT_HEIGHT);
                RowHandler row = rowObject.GetComponent<RowHandler>();
                _rows.Add(row);
                for (int j = 0; j < row.HitAreas.Count; j++)
                {
                    _gridHitAreas.Add(row.HitAreas[j]);
                }
            }

            if (MatrixData.Instance == null)
            {
                // MatrixData is added to this object when no instance exists, so the stage loop
                // below always has one.
                gameObject.AddComponent<MatrixData>();
            }
            // Each of the 3 stages gets one list of cells per row, every cell empty and free, with
            // the same size as that row's hit areas.
            for (int stage = 0; stage < MATRIX_STAGES; stage++)
            {
                for (int i = 0; i < _rows.Count; i++)
                {
                    List<CellReachData> cells = new List<CellReachData>();
                    for (int j = 0; j < _rows[i].HitAreas.Count; j++)
                    {
                        cells.Add(new CellReachData(i, j, CellReachData.EMPTY_VALUE, true));
                    }
                    MatrixData.Instance.AddRow(stage, cells);
                }
            }
        }
        else
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                // Reused rows are emptied and moved back to the first run's layout, so their order
                // in _rows matches their position again.
                _rows[i].ResetRow();
                _rows[i].transform.localPosition = new Vector3(0f, 0f, -i * GRID_ELEMENT_HEIGHT);
            }
        }
    }

    private HitAreaScript GetStartCell()
    {
        // Start row is a third of the row count, clamped to the rows built: 10 rows give row 3, 2
        // rows give row 0.
        int row = Mathf.Clamp(numberOfRows / 3, 0, _rows.Count - 1);
        _playerRow = row;
        // Middle column by integer division: 5 cells give column 2, 4 cells give column 2.
        _playerColumn = _rows[row].HitAreas.Count / 2;
        return _rows[row].GetHitArea(_playerColumn);
    }

    private void ShowIngameUI(bool pShowShieldPurchase)
    {
        if (IsEndless)
        {
            // The flag says whether the shield offer opens with the HUD; Unpause passes false, so
            // resuming never reopens it.
            _ingameUIManager.ShowInGameEndlessUI(pShowShieldPurchase);
        }
        else
        {
            _ingameUIManager.ShowInGameMissionUI(pShowShieldPurchase);
        }
    }

    public void EndedShieldPurchase()
    {
        _shieldPurchaseEnded = true;
        // The first wave attack comes one full tempo after the offer closes rather than at once.
        _attackTime = 0f;
    }

    #endregion

    #region Board

    public bool IsInStaticMission()
    {
        // Static missions never apply to the endless mode, whatever staticMissions says.
        return staticMissions && !IsEndless;
    }

    public bool IsHitAreaPartOfCurrentGrid(HitAreaScript pHitArea)
    {
        // Lets other objects tell board cells from hit areas that are not part of this grid.
        return _gridHitAreas != null && _gridHitAreas.Contains(pHitArea);
    }

    /// <summary>
    /// Speed ramps from zero to the wave's speed over SECONDS_TO_REACH_FULL_SPEED; a boost replaces
    /// it until the landing starts.
    /// </summary>
    private void UpdateSpeed()
    {
        if (_isBoosting && !_boostLanding)
        {
            // The wave speed, ramp and character speed are all ignored while boosting, until the
            // landing starts.
            _currentUnitsPerSecond = BOOST_UNITS_PER_SECOND;
            return;
        }

        // At 1 s into the run with a 2 s ramp this is 0.5; with a wave speed of 3 and no
        // multipliers the rows then move 1.5 units per second.
        float ramp = SECONDS_TO_REACH_FULL_SPEED > 0f ? Mathf.Clamp01(_runTime / SECONDS_TO_REACH_FULL_SPEED) : 1f;
        float speed = CurrentWave.Speed * SPEED_MULTIPLIER * ramp;
        Characters.CharacterData character = GameData.currentGameData.SelectedCharacter;
        if (character.alterSpeed)
        {
            // Characters flagged to alter speed scale the result, so a 1.2 multiplier turns 3
            // units per second into 3.6.
            speed *= character.speedMultiplier;
        }
        _currentUnitsPerSecond = speed;
    }

    private void MoveGrid(float pUnits)
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            // Every row moves by the same amount, so the spacing between rows never changes.
            _rows[i].transform.localPosition += new Vector3(0f, 0f, pUnits);
        }
        _distanceUnits += pUnits;

        // A loop rather than one check: a long frame or a boost step can carry more than one row
        // past the border.
        while (_rows[0].transform.localPosition.z > GRID_ELEMENT_HEIGHT)
        {
            RecycleFirstRow();
        }

        // One meter is one row.
        int meters = Mathf.FloorToInt(_distanceUnits / GRID_ELEMENT_HEIGHT);
        // Each whole meter is reported on its own, and the loop stops once the run is no longer in
        // progress, for example after a push killed the character.
        while (_metersReported < meters && _gameInProgress)
        {
            _metersReported++;
            OnMeterTravelled();
        }
    }

    private void OnMeterTravelled()
    {
        if (ScoreManager.Instance != null)
        {
            ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.MeterTravelled);
        }
        // Distance listeners always get exactly one meter per call, with the selected character's
        // type.
        Messenger.Broadcast<float, Characters.CharacterType>(DodgeEventType.TraveledDistance, 1f, GameData.currentGameData.SelectedCharacter.characterType);

        if (IsEndless)
        {
            // The environment is given the total meters so far, not the step.
            EnvironmentController.Instance.ReportProgress(_metersReported);
        }

        if (_isBoosting && !_boostLanding)
        {
            // Only meters passed before the landing count toward the boost, and the speed boost
            // manager is told each count.
            _boostMeters++;
            if (SpeedBoostLogicManager.Instance != null)
            {
                SpeedBoostLogicManager.Instance.UpdateMetters(_boostMeters);
            }
            if (_boostMeters >= _boostTargetMeters)
            {
                // With a target of 50 the landing starts on the 50th boost meter.
                FinishBoost();
            }
        }
    }

    /// <summary>
    /// The row past the border goes to the far end empty and gets new content. A character still
    /// standing on it is pushed onto the next row.
    /// </summary>
    private void RecycleFirstRow()
    {
        RowHandler row = _rows[0];
        // The character's column is read before the row moves, since afterwards the row is at the
        // far end.
        int characterColumn = row.GetCharacterPosition();
        _rows.RemoveAt(0);
        Vector3 position = row.transform.localPosition;
        // Placed one row height behind the current newest row, which keeps the 2 unit spacing
        // however far the rows have scrolled.
        position.z = _rows[_rows.Count - 1].transform.localPosition.z - GRID_ELEMENT_HEIGHT;
        row.transform.localPosition = position;
        _rows.Add(row);

        // A negative column means the character was not on this row.
        if (characterColumn >= 0 && !_characterDead)
        {
            PushCharacter(characterColumn);
        }

        if (_keyRow == row)
        {
            _keyRow = null;
            if (MissionKeysManager.Instance != null)
            {
                MissionKeysManager.Instance.KeyOnBoard = false;
            }
        }

        row.ResetRow(true);
        // The matrix is rebuilt before populating, so the new content sees the row as empty and
        // the other rows as they are now.
        RefreshMatrixData(_levelStage);
        PopulateRow(_rows.Count - 1);
        // Rebuilt again so the new row's content is in the matrix before anything else reads it.
        RefreshMatrixData(_levelStage);
    }

    private void PushCharacter(int pColumn)
    {
        // The new first row, which was row 1 before the recycle.
        RowHandler next = _rows[0];
        HitAreaScript target = next.GetHitArea(pColumn);

        // A blocked cell makes the search widen one column at a time, left side first: from column
        // 2 it tries 1, 3, 0, then 4.
        if (target.HitAreaDisabled || target.HasBomb)
        {
            for (int offset = 1; offset < next.HitAreas.Count; offset++)
            {
                HitAreaScript left = pColumn - offset >= 0 ? next.GetHitArea(pColumn - offset) : null;
                HitAreaScript right = pColumn + offset < next.HitAreas.Count ? next.GetHitArea(pColumn + offset) : null;
                if (left != null && !left.HitAreaDisabled && !left.HasBomb)
                {
                    target = left;
                    break;
                }
                if (right != null && !right.HitAreaDisabled && !right.HasBomb)
                {
                    target = right;
                    break;
                }
            }
        }

        // The character is moved even when no open cell was found, in which case it lands on the
        // blocked cell.
        _character.Relocate(target, true, false);
        Messenger.Broadcast(DodgeEventType.PushedByBorder);

        if (target.HitAreaDisabled || target.IsDangerous)
        {
            // A push onto a disabled or dangerous cell counts as a bomb hit.
            _character.OnBombHit(false, false);
        }
    }

    private void PopulateRow(int pRowIndex)
    {
        RowHandler row = _rows[pRowIndex];
        AttackWave wave = CurrentWave;

        // Holes, walls and trees are left out during boosts and boss battles.
        if (!_isBoosting && !_bossBattleInProgress)
        {
            // Each hazard is rolled once per row against a 0..1 random value, so the wave
            // percentages act as probabilities between 0 and 1.
            if (Random.Range(0f, 1f) < wave.HolesPercentage)
            {
                row.SpawnRandomHole(pRowIndex);
            }
            if (Random.Range(0f, 1f) < wave.WallsPercentage)
            {
                row.SpawnRandomWall(pRowIndex);
            }
            if (Random.Range(0f, 1f) < TREES_ROW_PROBABILITY)
            {
                // The tree goes in a random column; the row decides whether that cell can take it.
                row.SpawnTree(pRowIndex, Random.Range(0, row.HitAreas.Count));
            }
        }

        if (Random.Range(0f, 1f) < ICE_CUBES_ROW_PROBABILITY)
        {
            row.GetHitArea(Random.Range(0, row.HitAreas.Count)).SpawnIceCube();
        }

        SpawnRowCoins(row, pRowIndex, wave);
        // Every populated row gets a random gem call, on top of what the coin status adds.
        row.SpawnRandomGem(pRowIndex);

        // Missions place one key at a time: once a row takes one, no other row tries until the key
        // is collected or scrolled away.
        if (!IsEndless && MissionKeysManager.Instance != null && !MissionKeysManager.Instance.KeyOnBoard)
        {
            if (row.SpawnRandomKey(pRowIndex))
            {
                _keyRow = row;
            }
        }

        // A shield is offered only when the spawn logic allows one and the character has none, and
        // the logic's spawn timer then restarts.
        if (ShieldSpawnLogic.Instance != null && ShieldSpawnLogic.Instance.GetGenerateShield() && !_character.Gear.HasShield())
        {
            row.SpawnRandomShield(pRowIndex);
            ShieldSpawnLogic.Instance.StartShieldSpawning();
        }

        // The distance sign marks the record on the row that reaches the border at that meter.
        int rowMeter = _metersReported + pRowIndex + 1;
        if (IsEndless && GameData.currentGameData.MaxDistance > 0 && rowMeter == GameData.currentGameData.MaxDistance)
        {
            row.GetHitArea(0).SpawnSign(GameData.currentGameData.MaxDistance);
        }

        _matrixDirty = true;

        // Power-ups are generated only once the shield offer has closed and never during a boost.
        if (!_isBoosting && _shieldPurchaseEnded && PowerupSpawnLogic.Instance != null)
        {
            PowerupSpawnLogic.Instance.GeneratePowerUp();
        }
    }

    private void SpawnRowCoins(RowHandler pRow, int pRowIndex, AttackWave pWave)
    {
        // Middle column by integer division, as for the start cell: 5 cells give column 2.
        int center = pRow.HitAreas.Count / 2;

        switch (pWave.CoinsWaveStatus)
        {
            case AttackWave.CoinsStatus.Disabled:
                break;
            case AttackWave.CoinsStatus.Forced:
            case AttackWave.CoinsStatus.BossReward:
                // Forced and boss reward waves give every populated row a random coin of the
                // current value.
                pRow.SpawnRandomCoin(pRowIndex, _latestCoinsValue);
                break;
            case AttackWave.CoinsStatus.Centered:
            case AttackWave.CoinsStatus.DragTutorial:
                // Centered and drag tutorial waves put the coin in the middle column of every row.
                pRow.SpawnCoin(pRowIndex, center, _latestCoinsValue);
                break;
            case AttackWave.CoinsStatus.GemsRain:
                // Gem rain gives each row a second random gem call on top of the one PopulateRow
                // always makes.
                pRow.SpawnRandomGem(pRowIndex, true);
                break;
            default:
                // Any other status rolls COINS_ROW_PROBABILITY, which is skipped while boosting so
                // every boost row gets a coin.
                if (_isBoosting || Random.Range(0f, 1f) < COINS_ROW_PROBABILITY)
                {
                    pRow.SpawnRandomCoin(pRowIndex, _latestCoinsValue);
                }
                break;
        }
    }

    /// <summary>
    /// A coin or gem left its cell: the matrix is rebuilt on the next frame.
    /// </summary>
    public void RemoveAndRefreshCollectionStatus(GameObject pCollectable)
    {
        _matrixDirty = true;
    }

    public void PlayerChangedPosition()
    {
        // Counts moves for the run's analytics; the matrix is marked for rebuild because the
        // character's cell changed.
        _moves++;
        _matrixDirty = true;
    }

    #endregion

    #region Matrix

    /// <summary>
    /// Rebuilds the danger matrix of the given stage from the rows and makes that stage current.
    /// </summary>
    public void RefreshMatrixData(int pStage)
    {
        // Nothing to rebuild before BuildGrid has run or when no MatrixData exists.
        if (_rows == null || MatrixData.Instance == null)
        {
            return;
        }

        // Out-of-range stages are clamped: 5 becomes 2 and -1 becomes 0.
        _levelStage = Mathf.Clamp(pStage, 0, MATRIX_STAGES - 1);
        _matrixDirty = false;

        List<List<CellReachData>> data = MatrixData.Instance.Data;
        for (int i = 0; i < data.Count; i++)
        {
            for (int j = 0; j < data[i].Count; j++)
            {
                // Every cell is reset to empty and free before the rows write their content back.
                data[i][j].SetData(CellReachData.EMPTY_VALUE, true);
            }
        }

        for (int i = 0; i < _rows.Count; i++)
        {
            // Sorting follows the row's index, so recycled rows take the order of their new place.
            _rows[i].UpdateSortingOrder(i);
        }

        // The element type is the outer loop: every row writes its walls before any row writes
        // holes, and bombs come after everything else.
        for (int t = 0; t < MATRIX_REFRESH_ORDER.Length; t++)
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                _rows[i].UpdateMatrixData(i, MATRIX_REFRESH_ORDER[t]);
            }
        }

        for (int i = 0; i < _rows.Count; i++)
        {
            // Graphics are adjusted only after the matrix is complete, so they read the final
            // values.
            _rows[i].AdjustGraphics(i);
        }
    }

    /// <summary>
    /// Writes a cell value (-3 character, -2 bush, -1 hole, positive bombs, 999 danger). Any value
    /// other than floor, and every cell of a blast area, is no longer free for spawns.
    /// </summary>
    public void SetDataInMatrix(int pRow, int pColumn, int pValue, bool pBlastArea = false)
    {
        if (MatrixData.Instance == null)
        {
            return;
        }

        List<List<CellReachData>> data = MatrixData.Instance.Data;
        // Writes outside the matrix, such as blast rays past the board's edge, are ignored.
        if (pRow < 0 || pRow >= data.Count || pColumn < 0 || pColumn >= data[pRow].Count)
        {
            return;
        }

        // A cell stays free only for the floor value outside a blast area: a bomb value of 3, or
        // the floor value as part of a blast, both mark it taken.
        data[pRow][pColumn].SetData(pValue, pValue == CellReachData.EMPTY_VALUE && !pBlastArea);
    }

    public void SetCurrentPlayerPosition(int pRow, int pColumn, HitAreaScript pHitArea)
    {
        // Ignored unless the cell really holds the character, so a stale call cannot move the
        // stored position.
        if (pHitArea != null && pHitArea.HasCharacter)
        {
            _playerRow = pRow;
            _playerColumn = pColumn;
        }
    }

    public bool CheckRiskyMove(HitAreaScript pCharacterHitArea)
    {
        bool risky = false;
        if (_rows != null && pCharacterHitArea != null)
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                for (int j = 0; j < _rows[i].HitAreas.Count; j++)
                {
                    // Every cell is asked even after one reports a risk, so each cell's own check
                    // still runs.
                    if (_rows[i].HitAreas[j].CheckRiskyMove(pCharacterHitArea))
                    {
                        risky = true;
                    }
                }
            }
        }
        return risky;
    }

    public void CheckGiantStump(Vector3 pStumpPosition)
    {
        if (_rows == null)
        {
            return;
        }

        for (int i = 0; i < _rows.Count; i++)
        {
            for (int j = 0; j < _rows[i].HitAreas.Count; j++)
            {
                // Every cell gets the stump check, then the matrix is marked for rebuild since
                // cells may have changed.
                _rows[i].HitAreas[j].CheckGiantStump(pStumpPosition, true);
            }
        }
        _matrixDirty = true;
    }

    #endregion

    #region Waves and attacks

    public int GetCurrentWaveIndex()
    {
        return _currentWaveIndex;
    }

    public float GetBombDuration()
    {
        // During a boss battle the fuse time comes from the boss level instead of the wave.
        if (_bossBattleInProgress && BossController.Instance != null)
        {
            return BossController.Instance.GetCurrentEnemyDuration();
        }
        return CurrentWave.BombsTime;
    }

    private void StartWave(int pIndex)
    {
        _currentWaveIndex = pIndex;
        _waveTime = 0f;
        _attackTime = 0f;

        AttackWave wave = CurrentWave;
        // A wave with coin type None keeps the previous wave's coin value.
        if (wave.CoinsType != CoinValues.None)
        {
            _latestCoinsValue = wave.CoinsType;
        }
        if (!string.IsNullOrEmpty(wave.Message))
        {
            ShowMessage(wave.Message);
        }
        // Later waves may open the shield offer again; the bombs wait for it to close.
        if (pIndex > 0 && wave.ShowShieldPurchase)
        {
            _shieldPurchaseEnded = false;
            ShowIngameUI(true);
        }
    }

    private void UpdateWave(float pDeltaTime)
    {
        // Wave time stands still while the shield offer is open and for the whole boss battle.
        if (!_shieldPurchaseEnded || _bossBattleInProgress)
        {
            return;
        }

        _waveTime += pDeltaTime;
        AttackWave wave = CurrentWave;
        // A duration of zero or less means the wave never ends by time.
        if (wave.WaveDuration > 0f && _waveTime >= wave.WaveDuration)
        {
            int next = _currentWaveIndex + 1;
            // A wave tagged End, or the last wave, goes back to the loop start. In the built-in
            // waves wave 1 is tagged End, so after its 30 s play returns to wave 0, tagged Init.
            if (wave.LoopReference == AttackWave.LoopTag.End || next >= _waves.Count)
            {
                next = GetLoopStartIndex();
            }

            // With no loop start (-1), or when the loop start is this wave, the timer simply
            // restarts and the wave goes on.
            if (next >= 0 && next != _currentWaveIndex)
            {
                StartWave(next);
            }
            else
            {
                _waveTime = 0f;
            }
        }
    }

    /// <summary>
    /// The wave tagged Init, else the first wave marked as loop, else none (the last wave goes on).
    /// </summary>
    private int GetLoopStartIndex()
    {
        for (int i = 0; i < _waves.Count; i++)
        {
            // An Init tag wins over any IsLoop wave, even one that comes earlier in the list.
            if (_waves[i].LoopReference == AttackWave.LoopTag.Init)
            {
                return i;
            }
        }
        for (int i = 0; i < _waves.Count; i++)
        {
            if (_waves[i].IsLoop)
            {
                return i;
            }
        }
        return -1;
    }

    private void UpdateAttacks(float pDeltaTime)
    {
        // No patterns or attacks while the shield offer is open, during a boost, or while the
        // character is in a transition.
        if (!_shieldPurchaseEnded || _isBoosting || _character.OnTransition)
        {
            return;
        }

        BombsExperiencesController experiences = BombsExperiencesController.Instance;
        if (experiences != null && !_bossBattleInProgress)
        {
            // Outside boss battles the pattern clock advances every frame, whether or not a
            // pattern is running.
            experiences.ReportTimeProgress(pDeltaTime);
        }

        if (_experienceDelay > 0f)
        {
            // A pattern delay holds back both the next pattern line and the wave's own attacks.
            _experienceDelay -= pDeltaTime;
            return;
        }

        if (experiences != null && experiences.IsExperienceStillInProgress())
        {
            // One pattern line runs per frame while no delay is pending, and the wave's tempo
            // attacks wait until the pattern is done.
            ExecuteExperienceLine(experiences.GetNextExperienceLine());
            // Once its last line has run, the next pattern's time starts again; the wave's attacks come meanwhile.
            if (!experiences.IsExperienceStillInProgress())
            {
                experiences.ClearAllExperiences();
            }
            return;
        }

        if (_bossBattleInProgress)
        {
            // Boss battles have no wave attacks; the battle ends once the boss pattern is done and
            // no active enemy bomb is left.
            if (!AreEnemiesOnBoard())
            {
                EndBossBattle();
            }
            return;
        }

        _attackTime += pDeltaTime;
        // With a tempo of 3, an attack comes every 3 s of unpaused, unblocked play.
        if (_attackTime >= CurrentWave.Tempo)
        {
            _attackTime = 0f;
            LaunchAttack();
        }
    }

    private void LaunchAttack()
    {
        AttackWave wave = CurrentWave;
        // At least 3 rows are needed because bombs go only in rows 1 to Count-2.
        if (!wave.HasAttacks() || _rows.Count < 3)
        {
            return;
        }

        BombScript.ElementBombType bombType = GetBombType(wave.GetNextAttackType());
        // Float range between the wave's minimum and maximum, rounded and at least 1: minimum 1
        // and maximum 2 give 1 or 2 bombs.
        int bombs = Mathf.Max(1, Mathf.RoundToInt(Random.Range(wave.BombsMin, wave.BombsMax)));
        int placed = 0;
        // Four tries per bomb; a crowded board can end the attack with fewer bombs than asked.
        int attempts = bombs * 4;

        while (placed < bombs && attempts > 0)
        {
            attempts--;
            // Int Random.Range excludes its maximum, so with 10 rows bombs go in rows 1 to 8,
            // never the row at the border or the newest row.
            int row = Random.Range(1, _rows.Count - 1);
            int column = Random.Range(0, _rows[row].HitAreas.Count);
            if (SpawnBomb(bombType, row, column))
            {
                placed++;
            }
        }

        if (placed > 0)
        {
            // The matrix is rebuilt at once so the blast areas are known before the next frame.
            RefreshMatrixData(_levelStage);
        }
    }

    /// <summary>
    /// Enemy attacks only come when EnemySpawnLogic allows one, else the plain bomb of that shape.
    /// </summary>
    private BombScript.ElementBombType GetBombType(AttackType pAttackType)
    {
        // Plain shapes return before the enemy check, so they never use up an enemy interval.
        switch (pAttackType)
        {
            case AttackType.Crossed:
                return BombScript.ElementBombType.Cross;
            case AttackType.Horizontals:
                return BombScript.ElementBombType.Horizontal;
            case AttackType.Verticals:
                return BombScript.ElementBombType.Vertical;
            case AttackType.Circles:
                return BombScript.ElementBombType.ThreeByThree;
        }

        bool enemyAllowed = EnemySpawnLogic.Instance != null && EnemySpawnLogic.Instance.GetCanGenerateEnemy();
        // Allowing an enemy restarts EnemySpawnLogic's interval, so the next enemy-shaped attack
        // may fall back to a plain bomb.
        if (enemyAllowed)
        {
            EnemySpawnLogic.Instance.StartEnemyInterval();
        }

        switch (pAttackType)
        {
            case AttackType.HorizontalEnemy:
                return enemyAllowed ? BombScript.ElementBombType.HorizontalEnemy : BombScript.ElementBombType.Horizontal;
            case AttackType.VerticalEnemy:
                return enemyAllowed ? BombScript.ElementBombType.VerticalEnemy : BombScript.ElementBombType.Vertical;
            case AttackType.CrossedEnemy:
                return enemyAllowed ? BombScript.ElementBombType.CrossEnemy : BombScript.ElementBombType.Cross;
            default:
                // Any other attack type, enemy three by three included, gives a three by three
                // enemy or bomb.
                return enemyAllowed ? BombScript.ElementBombType.ThreeByThreeEnemy : BombScript.ElementBombType.ThreeByThree;
        }
    }

    private bool SpawnBomb(BombScript.ElementBombType pType, int pRow, int pColumn)
    {
        // Pattern coordinates can point past the board; those bombs are dropped.
        if (pRow < 0 || pRow >= _rows.Count || pColumn < 0 || pColumn >= _rows[pRow].HitAreas.Count)
        {
            return false;
        }

        RowHandler row = _rows[pRow];
        HitAreaScript hitArea = row.GetHitArea(pColumn);
        // A bomb needs a free, enabled cell without the character.
        if (!hitArea.IsFree || hitArea.HasCharacter || hitArea.HitAreaDisabled)
        {
            return false;
        }

        SingleCellElement enemy = null;
        switch (pType)
        {
            case BombScript.ElementBombType.Horizontal:
                // Plain bombs are placed by the row, whose result is returned as is.
                return row.SpawnBombHorizontal(pColumn, BOMB_TEMPO_MULTIPLIER);
            case BombScript.ElementBombType.Vertical:
                return row.SpawnBombVertical(pColumn, BOMB_TEMPO_MULTIPLIER);
            case BombScript.ElementBombType.Cross:
                return row.SpawnBombCross(pColumn, BOMB_TEMPO_MULTIPLIER);
            case BombScript.ElementBombType.ThreeByThree:
                return row.SpawnBombThreeByThree(pColumn, BOMB_TEMPO_MULTIPLIER);
            case BombScript.ElementBombType.HorizontalEnemy:
                enemy = hitArea.SpawnEnemyHorizontal(BOMB_TEMPO_MULTIPLIER);
                break;
            case BombScript.ElementBombType.VerticalEnemy:
                enemy = hitArea.SpawnEnemyVertical(BOMB_TEMPO_MULTIPLIER);
                break;
            case BombScript.ElementBombType.CrossEnemy:
                enemy = hitArea.SpawnEnemyCross(BOMB_TEMPO_MULTIPLIER);
                break;
            case BombScript.ElementBombType.ThreeByThreeEnemy:
                enemy = hitArea.SpawnEnemyThreeByThree(BOMB_TEMPO_MULTIPLIER);
                break;
        }

        if (enemy == null)
        {
            return false;
        }
        // Enemies are made by the cell, then placed and told their column here.
        enemy.PlaceElement();
        enemy.PositionInRow = pColumn;
        return true;
    }

    /// <summary>
    /// One line of a designed pattern: delays hold the next line, bomb entries are placed at grid
    /// coordinates (G, rows counted back from the row before the newest, so that they go off on the
    /// board as the wave's attacks do) or relative to the character; a non-number picks a random place.
    /// </summary>
    private void ExecuteExperienceLine(List<CustomExperience> pLine)
    {
        bool placedBombs = false;

        for (int i = 0; i < pLine.Count; i++)
        {
            CustomExperience experience = pLine[i];

            if (experience.isDelay)
            {
                // Delays in one line add up: two 0.5 s delay entries hold the pattern for 1 s.
                _experienceDelay += experience.delayTime;
            }
            else if (experience.isMessage)
            {
                ShowMessage(experience.data);
            }
            else if (experience.isCoinRain)
            {
                // A coin rain line spreads COIN_RAIN_AMOUNT coins over random cells.
                SpawnCoins(COIN_RAIN_AMOUNT);
            }
            else if (experience.isBombExperience)
            {
                int row;
                int column;
                if (experience.isGlobal)
                {
                    // Rows count back from the one before the newest: with 10 rows y 0 is row 8
                    // and y 3 is row 5. A random y picks 0 to 8, which maps to rows 8 down to 0.
                    row = _rows.Count - 2 - ParsePosition(experience.yPos, _rows.Count - 1);
                    // A random x picks any column of the first row's width.
                    column = ParsePosition(experience.xPos, _rows[0].HitAreas.Count);
                }
                else
                {
                    // Relative entries offset the stored character cell; a non-number offset is
                    // -1, 0 or 1, and cells off the board are skipped by SpawnBomb.
                    row = _playerRow + ParseOffset(experience.yPos);
                    column = _playerColumn + ParseOffset(experience.xPos);
                }
                // Any placed bomb in the line is enough to rebuild the matrix once after the loop.
                placedBombs |= SpawnBomb(experience.bombType, row, column);
            }
        }

        if (placedBombs)
        {
            RefreshMatrixData(_levelStage);
        }
    }

    private int ParsePosition(string pValue, int pCount)
    {
        int value;
        if (int.TryParse(pValue, out value))
        {
            return value;
        }
        return Random.Range(0, pCount);
    }

    private int ParseOffset(string pValue)
    {
        int value;
        if (int.TryParse(pValue, out value))
        {
            return value;
        }
        return Random.Range(-1, 2);
    }

    private void ShowMessage(string pKey)
    {
        // The string is handed on as a key, as wave and pattern messages give it.
        MessageManager.Instance.ShowMessage(pKey);
    }

    #endregion

    #region Boss

    /// <summary>
    /// Replaces the pattern queue with the boss file of the current environment; the battle ends
    /// when that queue is done and no enemy is left on the board.
    /// </summary>
    public void TriggerBossSequence()
    {
        // A second trigger during a battle, or one outside a running run, is ignored.
        if (_bossBattleInProgress || !_gameInProgress)
        {
            return;
        }

        if (BossController.Instance == null || BombsExperiencesController.Instance == null)
        {
            // Without a boss or pattern controller no battle runs, and the environment is told at
            // once that it is over.
            EnvironmentController.Instance.OnBossBattleCompleted();
            return;
        }

        _bossBattleInProgress = true;
        // Any delay left from an earlier pattern is dropped so the boss pattern starts at once.
        _experienceDelay = 0f;
        BombScript.ResetEnemiesBossState();
        // The boss level is picked from the current environment state.
        TextAsset bossLevel = BossController.Instance.GetBossLevel(EnvironmentController.Instance.GetCurrentState(true));
        BombsExperiencesController.Instance.AddBossExperience(bossLevel);
    }

    private void EndBossBattle()
    {
        _bossBattleInProgress = false;
        // The wave's attack clock restarts, so the first attack after the battle comes one full
        // tempo later.
        _attackTime = 0f;
        EnvironmentController.Instance.OnBossBattleCompleted();
        // The reward goes through IncreaseCoins, so the character's coin multiplier applies to it
        // too.
        IncreaseCoins(BossController.Instance.GetCoinsReward(), false, _character.transform.position, CoinValues.HighValue);
    }

    private bool AreEnemiesOnBoard()
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            for (int j = 0; j < _rows[i].HitAreas.Count; j++)
            {
                BombScript bomb = _rows[i].HitAreas[j].GetBombElement();
                // Only active enemy bombs count; plain bombs left on the board do not hold the
                // battle open.
                if (bomb != null && bomb.IsActive && bomb.IsAnEnemyBomb())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// An enemy landing on the character's cell crushes it.
    /// </summary>
    public void DoBombEnemyStomp(BombScript.ElementBombType pType, Vector2 pMatrixPosition, Vector3 pWorldPosition)
    {
        if (CameraController.Instance != null)
        {
            // The camera shakes for every stomp; only a stomp on the character's own matrix cell
            // hits it.
            CameraController.Instance.Shake(CameraController.ShakeType.ShakeMedium);
        }

        HitAreaScript cell = _character.CurrentCell;
        if (cell != null && cell.MatrixX == (int)pMatrixPosition.x && cell.MatrixY == (int)pMatrixPosition.y)
        {
            _character.OnBombHit(false, false);
        }
    }

    public void OnEnemyExploded(BombScript pEnemy, bool pExploded)
    {
        _matrixDirty = true;
    }

    #endregion

    #region Effects

    public void FreezeActiveBombs()
    {
        if (_rows == null)
        {
            return;
        }

        for (int i = 0; i < _rows.Count; i++)
        {
            for (int j = 0; j < _rows[i].HitAreas.Count; j++)
            {
                // Each cell index of each row is passed to its row to freeze.
                _rows[i].FreezeBomb(j);
            }
        }
    }

    public void DefuseActiveBombs(bool pIsReviveDefuse = false, bool pIsKeyDefuse = false)
    {
        if (_rows == null)
        {
            return;
        }

        for (int i = 0; i < _rows.Count; i++)
        {
            // The revive and key flags are passed on to every row unchanged.
            _rows[i].DefuseBombs(pIsReviveDefuse, pIsKeyDefuse);
        }
        _matrixDirty = true;
    }

    public bool GeneratePowerUp(PowerupType pType)
    {
        // No power-ups before the rows exist or during a boost.
        if (_rows == null || _isBoosting)
        {
            return false;
        }

        // A mega power-up comes as a sequence: its manager counts the orbs, placed one a row back from the newest.
        // It comes with all its orbs or not at all, so each of those rows needs a free cell first.
        int orbs = pType == PowerupType.Cubezilla || pType == PowerupType.SpeedBoost ? MEGA_POWERUP_ORBS : 1;
        for (int i = 0; i < orbs; i++)
        {
            int index = _rows.Count - 1 - i;
            // A cell qualifies only when both the matrix and the hit area call it free. MatrixData
            // exists here because the rows exist only after BuildGrid made it.
            if (!Enumerable.Range(0, _rows[index].HitAreas.Count).Any(c => MatrixData.Instance.Data[index][c].IsFree && _rows[index].HitAreas[c].IsFree))
            {
                return false;
            }
        }

        // The sequence starts only after every row has passed the check, so a failed placement
        // starts none.
        if (pType == PowerupType.Cubezilla)
        {
            CubezillaLogicManager.Instance.InitSequence();
        }
        else if (pType == PowerupType.SpeedBoost)
        {
            SpeedBoostLogicManager.Instance.InitBoostSequence();
        }

        for (int i = 0; i < orbs; i++)
        {
            int index = _rows.Count - 1 - i;
            // Each orb's row gets its own index, so the rows' matrix positions match.
            _rows[index].GeneratePowerUp(index, pType);
        }
        _matrixDirty = true;
        return true;
    }

    public void GotPowerup()
    {
        _powerupsObtained++;
    }

    public void GenerateRandomWalls()
    {
        GenerateWalls(false);
    }

    public void GenerateRandomStoneWalls()
    {
        GenerateWalls(true);
    }

    private void GenerateWalls(bool pStone)
    {
        if (_rows == null)
        {
            return;
        }

        int placed = 0;
        for (int attempt = 0; attempt < WALLS_PER_POWERUP * 3 && placed < WALLS_PER_POWERUP; attempt++)
        {
            // Walls never go in row 0, the row about to pass the border.
            int row = Random.Range(1, _rows.Count);
            int column = Random.Range(0, _rows[row].HitAreas.Count);
            HitAreaScript hitArea = _rows[row].GetHitArea(column);
            if (hitArea.HasCharacter || !hitArea.IsFree)
            {
                continue;
            }

            if (pStone)
            {
                _rows[row].SpawnStoneWall(row, column, true);
            }
            else
            {
                _rows[row].SpawnWall(row, column, true);
            }

            // A try counts only when the cell really became occupied, so a refused spawn costs a
            // try but no wall.
            if (!hitArea.IsFree)
            {
                placed++;
            }
        }
    }

    public void SpawnCoins(int pAmount)
    {
        SpawnCollectables(pAmount, false);
    }

    public void SpawnGems(int pAmount)
    {
        SpawnCollectables(pAmount, true);
    }

    private void SpawnCollectables(int pAmount, bool pGems)
    {
        if (_rows == null)
        {
            return;
        }

        int spawned = 0;
        int attempts = pAmount * 4;
        // Four tries per item: 10 coins get at most 40 tries, and any row, row 0 included, can be
        // picked.
        while (spawned < pAmount && attempts > 0)
        {
            attempts--;
            int row = Random.Range(0, _rows.Count);
            int column = Random.Range(0, _rows[row].HitAreas.Count);
            MonoBehaviour collectable;
            if (pGems)
            {
                collectable = _rows[row].SpawnRandomGem(row, column, true);
            }
            else
            {
                collectable = _rows[row].SpawnCoin(row, column, _latestCoinsValue, true);
            }

            if (collectable != null)
            {
                spawned++;
            }
        }
        _matrixDirty = true;
    }

    /// <summary>
    /// Speed boost over pDistance meters: the character leaves its cell and hovers while the rows
    /// rush by at boost speed, then lands on the nearest safe cell.
    /// </summary>
    public void Boost(float pDistance)
    {
        // A dead character, a finished run or a board not yet built ignores the boost.
        if (_characterDead || !_gameInProgress || _rows == null)
        {
            return;
        }

        _isBoosting = true;
        _boostLanding = false;
        _boostTargetMeters = pDistance;
        _boostMeters = 0;

        // Every bomb on the board is defused when the boost begins.
        DefuseActiveBombs();
        if (CameraController.Instance != null)
        {
            CameraController.Instance.EnterSpeedMode();
        }

        _character.EnterBoostMode(OnBoostAnticipationReady);
        if (_character.CurrentCell != null)
        {
            // The character leaves its cell, so the cell no longer counts as holding it.
            _character.CurrentCell.HasCharacter = false;
        }
        // Detached from its row, with its world position kept, so it stays in place while the rows
        // scroll under it.
        _character.transform.SetParent(null, true);
    }

    /// <summary>
    /// The character has already left its cell in Boost, so nothing waits for this animation.
    /// </summary>
    private void OnBoostAnticipationReady()
    {
    }

    private void FinishBoost()
    {
        _boostLanding = true;
        // The landing animation runs first, and the landing cell is chosen only when it ends.
        _character.ExitBoostMode(OnBoostLanded);
    }

    private void OnBoostLanded()
    {
        HitAreaScript landing = null;
        float bestDistance = float.MaxValue;
        for (int i = 0; i < _rows.Count; i++)
        {
            for (int j = 0; j < _rows[i].HitAreas.Count; j++)
            {
                HitAreaScript hitArea = _rows[i].HitAreas[j];
                float distance = Vector3.Distance(hitArea.transform.position, _character.transform.position);
                // Row 0 is never chosen. Of the enabled cells without a bomb, the one nearest the
                // character in world space wins.
                if (i > 0 && !hitArea.HitAreaDisabled && !hitArea.HasBomb && distance < bestDistance)
                {
                    bestDistance = distance;
                    landing = hitArea;
                }
            }
        }

        if (landing != null)
        {
            // Without any open cell the character is not relocated, but the boost still ends
            // below.
            _character.Relocate(landing, true, true);
        }

        // Both boost flags are cleared together, so UpdateSpeed returns to the ramp and
        // PopulateRow to normal spawns.
        _isBoosting = false;
        _boostLanding = false;
        _matrixDirty = true;

        if (CameraController.Instance != null)
        {
            CameraController.Instance.ExitSpeedMode();
        }
        if (SpeedBoostLogicManager.Instance != null)
        {
            SpeedBoostLogicManager.Instance.OnMetersCompleted();
        }
    }

    public void OnKeyCollected()
    {
        _keysCollected++;
        // The key's row no longer holds it, so recycling that row leaves KeyOnBoard alone and a
        // new key can spawn.
        _keyRow = null;
        if (MissionKeysManager.Instance != null)
        {
            MissionKeysManager.Instance.KeyOnBoard = false;
        }

        _ingameUIManager.KeysObtainedHud.CompleteKey();
        // Each key also defuses every bomb on the board, with the key flag set.
        DefuseActiveBombs(false, true);

        if (_missionProgressBar != null)
        {
            _missionProgressBar.SetCurrentAmount(_keysCollected);
        }

        // The third key wins a mission once; the run-ended flag keeps a later key from starting a
        // second routine.
        if (!IsEndless && _keysCollected >= KEYS_TO_CLEAR_MISSION && !_runEnded)
        {
            StartCoroutine(MissionWonRoutine());
        }
    }

    public void OnIceCubeCollected()
    {
        FreezeActiveBombs();
        AudioManager.Instance.PlayAudio(AudioTracks.BombFreeze);
    }

    #endregion

    #region Pause

    public void Pause()
    {
        // Pausing twice does nothing, so onGamePaused fires once per pause.
        if (GamePaused)
        {
            return;
        }

        GamePaused = true;
        // While a banner pause holds, the rows are already paused, so they are left alone.
        if (!_gamePausedByBanner)
        {
            SetRowsPaused(true);
        }
        if (onGamePaused != null)
        {
            onGamePaused(true);
        }

        // The HUD is hidden and the pause screen shown; Unpause brings the HUD back.
        HudController.Hide();
        _ingameUIManager.ShowPauseUI();
    }

    /// <summary>
    /// The HUD comes back at once; play resumes after the countdown.
    /// </summary>
    public void Unpause()
    {
        // The HUD returns without the shield offer.
        ShowIngameUI(false);

        CountdownPause countdown = _ingameUIManager.GetEndlessCountdownObject();
        if (countdown != null)
        {
            // With a countdown the run stays paused until it finishes; without one play resumes at
            // once.
            countdown.StartCountdown(OnUnpauseCountdownFinished);
        }
        else
        {
            ResumeFromPause();
        }
    }

    private bool OnUnpauseCountdownFinished()
    {
        ResumeFromPause();
        return true;
    }

    private void ResumeFromPause()
    {
        GamePaused = false;
        // Rows stay paused when a banner pause is still on; they are resumed when that ends.
        if (!_gamePausedByBanner)
        {
            SetRowsPaused(false);
        }
        if (onGamePaused != null)
        {
            onGamePaused(false);
        }
    }

    public void ChangePauseBannerLogicState(bool pState)
    {
        // Setting the same state again does nothing.
        if (_gamePausedByBanner == pState)
        {
            return;
        }

        _gamePausedByBanner = pState;
        // With the pause screen open the rows are already paused, so only the flag changes. Rows
        // stay paused until both the pause screen and the banner are gone.
        if (!GamePaused)
        {
            SetRowsPaused(pState);
        }
    }

    private void SetRowsPaused(bool pPaused)
    {
        if (_rows == null)
        {
            return;
        }

        for (int i = 0; i < _rows.Count; i++)
        {
            if (pPaused)
            {
                _rows[i].Pause();
            }
            else
            {
                _rows[i].Unpause();
            }
        }
    }

    #endregion

    #region Counting

    /// <summary>
    /// Adds run coins after the character's coin multiplier (the coin itself counts the double coins purchase).
    /// </summary>
    public void IncreaseCoins(int pValue, bool pCollected, Vector3 pPosition, CoinValues pCoinValue)
    {
        Characters.CharacterData character = GameData.currentGameData.SelectedCharacter;
        int value = pValue;
        if (character.alterCoinMultiplier)
        {
            // Rounded to a whole coin: 2 coins times 1.2 gives 2.4, which becomes 2.
            value = Mathf.RoundToInt(value * character.coinsMultiplier);
        }

        _coinsObtained += value;
        _ingameUIManager.UpdateCoins(_coinsObtained);
        // Listeners get the coins after the character multiplier.
        Messenger.Broadcast<int>(DodgeEventType.GrabbedCoin, value);
    }

    public void IncreaseGems(int pValue)
    {
        // Gems are only counted here; EndRun, the level cleared screen or the exit handler credits
        // them.
        _gemsObtained += pValue;
    }

    public void IncreaseCloseOnes(int pValue)
    {
        _closeOnes += pValue;
    }

    public int GetCoinsObtained()
    {
        return _coinsObtained;
    }

    #endregion

    #region Ending

    /// <summary>
    /// The squad's last member died (MainCharacter swaps in the others itself): the character dies,
    /// then a continue is offered once, else the run ends.
    /// </summary>
    public void ReportDeath()
    {
        // A death after another death, or after the run ended, is ignored, so the continue offer
        // and game over cannot come twice.
        if (_characterDead || _runEnded)
        {
            return;
        }

        _characterDead = true;
        _gameInProgress = false;

        if (_isBoosting)
        {
            // A death mid-boost runs the landing at once, so the boost flags and the camera's
            // speed mode are cleared.
            OnBoostLanded();
        }

        _character.Die();
        Messenger.Broadcast(DodgeEventType.PlayerDeath);
        StartCoroutine(DeathRoutine());
    }

    private IEnumerator DeathRoutine()
    {
        yield return new WaitForSeconds(DEATH_SEQUENCE_TIME);

        // The popup is offered only while continues remain; otherwise, or without a popup, the run
        // ends after the wait.
        if (ContinuePlayingPopup.Instance != null && _continuesUsed < MAX_CONTINUES)
        {
            // The ad choice is offered only when an ad for reviving is ready.
            bool adsAvailable = AdWrapper.Instance != null && AdWrapper.Instance.IsAdAvailable(AdWrapper.AdPurpose.ReviveCharacter);
            // The popup gets the meters run, the next target distance and the gem cost, then the
            // gem, ad and end callbacks in that order.
            ContinuePlayingPopup.Instance.ShowPopup(CONTINUE_OFFER_TIME, _metersReported, GetNextBonusDistance(), GetContinueCost(),
                adsAvailable, OnContinueWithGems, OnContinueWithAd, EndRun);
        }
        else
        {
            EndRun();
        }
    }

    private int GetContinueCost()
    {
        // Cost rises with each continue used: 5 gems for the first, 10 for a second.
        return CONTINUE_BASE_GEM_COST * (_continuesUsed + 1);
    }

    private int GetNextBonusDistance()
    {
        // A record still ahead is the next target; otherwise it is the next full hundred: 234
        // meters gives 300 and 300 gives 400.
        int record = GameData.currentGameData.MaxDistance;
        if (record > _metersReported)
        {
            return record;
        }
        return (_metersReported / 100 + 1) * 100;
    }

    private void OnContinueWithGems()
    {
        int cost = GetContinueCost();
        // Not enough gems ends the run instead of continuing.
        if (InventoryController.Instance != null && InventoryController.Instance.CanAfford(cost, InventoryItemType.Gems))
        {
            InventoryController.Instance.UpdateInventory(-cost, InventoryItemType.Gems, "Continue run", "Continue", false);
            ContinueRun();
        }
        else
        {
            EndRun();
        }
    }

    private void OnContinueWithAd()
    {
        // A watched ad continues the run; EndRun is passed as the ad's failure callback.
        AdWrapper.Instance.ShowAd(AdLengthType.Short, ContinueRun, AdWrapper.AdPurpose.ReviveCharacter, EndRun);
    }

    private void ContinueRun()
    {
        // A late continue callback after the run ended is ignored.
        if (_runEnded)
        {
            return;
        }

        _continuesUsed++;
        // Every bomb is defused with the revive flag before the character comes back.
        DefuseActiveBombs(true, false);
        _character.Revive();
        _character.Gear.ActiveInvulnerableTime(CONTINUE_INVULNERABLE_TIME, null);
        _characterDead = false;
        _gameInProgress = true;
        // The gem spend and the continue are saved at once.
        SaveLoadManager.Save(true);

        Messenger.Broadcast(DodgeEventType.GameContinued);
    }

    /// <summary>
    /// Game over: the run's coins and gems are credited, then the endless or mission results show.
    /// </summary>
    private void EndRun()
    {
        // Ending runs only once, whether it came from the popup, an ad failure or DeathRoutine.
        if (_runEnded)
        {
            return;
        }

        _runEnded = true;
        _gameInProgress = false;
        AudioManager.Instance.GameOver();
        HudController.Hide();

        // Rewards are credited before EndGame is broadcast, so listeners see the new balances.
        CreditRunRewards();
        Messenger.Broadcast(DodgeEventType.EndGame);

        if (IsEndless)
        {
            int score = ScoreManager.Instance != null ? ScoreManager.Instance.GetPoints() : 0;
            // The endless screen shows the run's coins, meters and score; the score is 0 without a
            // ScoreManager.
            _gameOverScreen.ShowForEndless(_coinsObtained, _metersReported, score);
        }
        else
        {
            // A mission game over is reported with the MissionFailed ending before its screen
            // shows.
            SubmitMissionRunEnd(MISSION_FAILED_ENDING);
            _gameOverScreen.ShowForMission(_metersReported);
        }

        // The credited rewards are saved at once.
        SaveLoadManager.Save(true);
    }

    /// <summary>
    /// The pause screen's exit pays the run's coins itself: the gems grabbed are kept too.
    /// </summary>
    private void OnExitToMainMenu()
    {
        // Only the gems are credited here, and the save runs only when there were any.
        if (_gemsObtained > 0 && InventoryController.Instance != null)
        {
            InventoryController.Instance.UpdateInventory(_gemsObtained, InventoryItemType.Gems, "Gems from level exit", "Level", false);
            SaveLoadManager.Save(true);
        }
    }

    private void CreditRunRewards()
    {
        if (InventoryController.Instance == null)
        {
            return;
        }

        // Each currency is credited only when the run earned some, so empty runs add no inventory
        // entries.
        if (_coinsObtained > 0)
        {
            InventoryController.Instance.UpdateInventory(_coinsObtained, InventoryItemType.Coins, "Coins from run", "Level", false);
        }
        if (_gemsObtained > 0)
        {
            InventoryController.Instance.UpdateInventory(_gemsObtained, InventoryItemType.Gems, "Gems from run", "Level", false);
        }
    }

    /// <summary>
    /// The level cleared screen pays the coins and gems itself.
    /// </summary>
    private IEnumerator MissionWonRoutine()
    {
        // The run is marked ended at once, so a death or another key during the delay cannot end
        // it again.
        _runEnded = true;
        _gameInProgress = false;
        // Invulnerable for 2.5 s, one second past the delay, so nothing hits the character before
        // the screen opens.
        _character.Gear.ActiveInvulnerableTime(MISSION_WON_DELAY + 1f, null);

        Messenger.Broadcast(DodgeEventType.WonMission);
        Messenger.Broadcast<Rays.GameMode>(DodgeEventType.WonMissionParam, currentGameMode);
        Messenger.Broadcast(DodgeEventType.EndGame);
        HudController.Hide();

        yield return new WaitForSeconds(MISSION_WON_DELAY);

        AudioManager.Instance.GameOver();
        // The level cleared screen gets the run's coin and gem counts, which EndRun never credited
        // for this run.
        _levelClearedScreen.Show(_coinsObtained, _gemsObtained);
    }

    public MissionBackgroundManager GetMissionBackgroundManager()
    {
        return MissionBackgroundManager.Instance;
    }

    #endregion

    #region Analytics

    public void AnalyticsEndlessRunEnd(EndingType pEndingType, List<string> pBonuses = null)
    {
        Dictionary<string, object> parameters = GetRunParameters(pEndingType.ToString());
        // Bonuses are sent as one comma-separated string, empty when there are none.
        parameters.Add("bonuses", pBonuses != null ? string.Join(",", pBonuses.ToArray()) : string.Empty);
        SubmitAnalyticsEvent("EndlessRunEnd", parameters);
    }

    public void AnalyticsMissionRunEnd(EndingType pEndingType)
    {
        // The ending enum's name is the ending value, the same field EndRun fills with
        // MissionFailed.
        SubmitMissionRunEnd(pEndingType.ToString());
    }

    private void SubmitMissionRunEnd(string pEnding)
    {
        Dictionary<string, object> parameters = GetRunParameters(pEnding);
        parameters.Add("keys", _keysCollected);
        SubmitAnalyticsEvent("MissionRunEnd", parameters);
    }

    private Dictionary<string, object> GetRunParameters(string pEnding)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("mode", currentGameMode.ToString());
        parameters.Add("ending", pEnding);
        parameters.Add("character", GameData.currentGameData.SelectedCharacterId);
        parameters.Add("distance", _metersReported);
        // Score is 0 without a ScoreManager, as on the game over screen.
        parameters.Add("score", ScoreManager.Instance != null ? ScoreManager.Instance.GetPoints() : 0);
        parameters.Add("coins", _coinsObtained);
        parameters.Add("gems", _gemsObtained);
        parameters.Add("closeOnes", _closeOnes);
        parameters.Add("powerups", _powerupsObtained);
        parameters.Add("moves", _moves);
        parameters.Add("continues", _continuesUsed);
        // Index of the wave the run ended in, not a count of waves played.
        parameters.Add("wave", _currentWaveIndex);
        parameters.Add("revivedCharacters", RecentlyRevivedIds.Count);
        return parameters;
    }

    private void SubmitAnalyticsEvent(string pName, Dictionary<string, object> pParameters)
    {
        // AnalyticsManager.Instance creates its instance on first use, so this check always
        // passes.
        if (AnalyticsManager.Instance != null)
        {
            AnalyticsManager.Instance.CreateAndSubmitEvent(pName, pParameters);
        }
    }

    #endregion
}
