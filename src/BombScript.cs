/*
 * Runs a single grid-cell bomb from placement to explosion. PlaceElement arms the countdown and
 * picks how the bomb arrives: a timed fall through _delayFallTimer and DelayFall, or an immediate
 * forced drop. The landing animation event then reaches BombFinishedBeingPlaced. Update counts
 * _timeToExplode down only while the game, the character and the time-freeze allow it, firing
 * one-shot pre-explosion cues before calling Explode. Explode marks cells through
 * CheckSingleHitAreaAndExplode, either at once in a square or cell by cell along lines driven by
 * _bombSpreadTimer, and then resets the element or hands enemy bombs to a teleport-out sequence;
 * static fields shared by all bombs track tutorial arrows and which enemy types have already
 * fallen from the sky in boss mode.
 */
using Rays;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombScript : SingleCellElement
{
    // Constants
    private const float BOMB_SIZE = 3f;

    /// <summary>
    /// Range for TempoMultiplier; the setter clamps into [1, 3], so 0 becomes 1 and 5 becomes 3.
    /// </summary>
    private const int LOWER_BOMB_MULTIPLIER = 1;
    private const int UPPER_BOMB_MULTIPLIER = 3;
    /// <summary>
    /// Delay between spread steps; a line bomb reaches its fourth cell out after four ticks, about
    /// 0.2 seconds.
    /// </summary>
    private const float TIME_TO_WAIT_PER_EXPLOSION_CELL = 0.05f;
    private const string PRE_EXPLOSION_TRIGGER = "PreExplosion";
    private const string FALL_ANIMATION = "Fall";
    private const string RESET_SCALE_ANIMATION_TRIGGER = "ResetScale";
    private const string FORCE_DROP_TRIGGER = "ForceDrop";
    private const int ARROWS_TUTORIAL_COUNTER = 1;

    /// <summary>
    /// Shared by all bombs; ValidateTutorialArrows clears it once every counted bomb type has been
    /// placed more than ARROWS_TUTORIAL_COUNTER times.
    /// </summary>
    private static bool _displayeTutorialArrows = true;

    /// <summary>
    /// The first four values are the player bomb types and index _bombsPlacedPerType; the last four
    /// are the enemy variants that IsAnEnemyBomb recognises, so reordering affects both.
    /// </summary>
    public enum ElementBombType
    {
        Horizontal,
        Vertical,
        ThreeByThree,
        Cross,

        HorizontalEnemy,
        VerticalEnemy,
        ThreeByThreeEnemy,
        CrossEnemy
    }

    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }

    [SerializeField]
    private ElementBombType _bombType = ElementBombType.ThreeByThree;

    // Private.
    private bool _falling = false;

    // Boolean to keep track if Bomb is dropping or not.
    // Inspector.
    [SerializeField]
    private Animator _bombVisualsAnimator;
    [SerializeField]
    private LayerMask _bombAffectMask;
    [SerializeField]
    private LayerMask _bombCantOverlapMask;
    [SerializeField]
    private Color _bombColor;

    [SerializeField]
    private AnimationEventDelegate _bombLandedDelegate;
    [SerializeField]
    private GameObject _tutorialObject;

    [SerializeField]
    private GameObject _sparks;

    [SerializeField]
    private GameObject _coinObject;

    [SerializeField]
    private Texture _environmentSprite;

    [SerializeField]
    private Timer _delayFallTimer;
    [SerializeField]
    private Timer _bombSpreadTimer;
    private bool _bombActive = false;

    /// <summary>
    /// _bombTime is the full countdown set when the bomb activates; _timeToExplode is what Update
    /// decreases, and fall delays in PlaceElement may raise or replace it.
    /// </summary>
    private float _bombTime = 0;
    private float _timeToExplode = 0;

    [SerializeField]
    private Animator _bombFrozenOverlayAnimator;
    [SerializeField]
    private Animator[] _sparkAnimators;

    /// <summary>
    /// One-shot flag reset by ActivateBomb so the pre-explosion trigger fires once per placement.
    /// </summary>
    private bool _preExplosionDone;

    /// <summary>
    /// Reset only in ResetElement, so the enemy anticipation state is entered at most once between
    /// resets.
    /// </summary>
    private bool _preExplosionEnemyDone;
    [SerializeField]
    private SpriteRenderer _bombFrozenOverlayFront;
    [SerializeField]
    private SpriteRenderer _bombFrozenOverlayBehind;

    [SerializeField]
    private Texture _coinsBombSprite;
    [SerializeField]
    private Renderer[] _renderers;

    private int _tempoMultiplier = 1;
    private Color _transparentColor = new Color(1f, 1f, 1f, 0.7f);

    private Color _normalColor = new Color(1f, 1f, 1f, 1f);

    private int _spreadOffset = 0;
    private float _bombDuration = 0;

    [SerializeField]
    private bool _isEnemy = false;

    [SerializeField]
    private EnemyController _enemy;

    /// <summary>
    /// Guards the single TestExplosion call per activation; cleared in ActivateBomb.
    /// </summary>
    private bool _testPreexplosion = false;
    private bool _isFrozen = false;
    private bool _isGoldBomb = false;
    private bool _enemyActive = false;
    private bool _landed = false;

    /// <summary>
    /// Index-aligned lists: entry i of _directionsToCheck says whether the spread still runs along
    /// _directionsOffset[i], in the order +x, -x, +y, -y, where the y component is applied to world
    /// z during the spread.
    /// </summary>
    private List<bool> _directionsToCheck;
    private List<Vector3> _directionsOffset;

    private bool _forceFall = false;

    #region DebugVariables
    private List<Vector3> pointsToDraw = new List<Vector3>();

    #endregion DebugVariables

    #region Bomb State
    /// <summary>
    /// Placement counts per player bomb type, shared across all bombs; enemy types cast to indices
    /// 4 to 7 and fall outside the array.
    /// </summary>
    private static int[] _bombsPlacedPerType = new int[4];
    /// <summary>
    /// Boss-mode flags: each stays true until the first bomb of that enemy type falls from the sky,
    /// after which later bombs of that type drop in directly.
    /// </summary>
    public static bool firstCrossEnemy = true;
    public static bool firstCircleEnemy = true;
    public static bool firstHorizontalEnemy = true;
    public static bool firstVerticalEnemy = true;
    public bool Landed { get { return _landed; } }

    public bool Falling { get { return _falling; } }

    public ElementBombType BombType { get { return _bombType; } }

    public bool IsActive { get { return _bombActive; } }

    /// <summary>
    /// Read only in ActivateBomb, so a new value affects the next placement, not a countdown
    /// already running.
    /// </summary>
    public int TempoMultiplier { set { _tempoMultiplier = Mathf.Clamp(value, LOWER_BOMB_MULTIPLIER, UPPER_BOMB_MULTIPLIER); } }

    #endregion Bomb State

    // Use this for initialization
    private void Start()
    {
        // PlaceElement also calls this, so the direction lists exist even if placement happens
        // before Start.
        RefreshVariables();
    }

    public void StopAllTimers()
    {
        // Null checks let either timer be left unassigned in the inspector.
        if (_bombSpreadTimer != null)
        {
            _bombSpreadTimer.Stop();
        }
        if (_delayFallTimer != null)
        {
            _delayFallTimer.Stop();
        }
    }

    /// <summary>
    /// Callback from the time-freeze logic; only an armed bomb pauses or resumes, so one not yet
    /// activated is left untouched.
    /// </summary>
    private void OnTimeFreeze(bool pValue)
    {
        if (_bombActive)
        {
            if (pValue)
            {
                Pause();
            }
            else
            {
                Unpause();
            }
        }
    }

    public void UpdateSprite(EnvironmentController.EnvironmentState pState)
    {
    }

    public void SetRenderTexture(Texture pTexture)
    {

        // Sets the texture on each renderer's own material instance; this is how the gold and
        // normal looks are swapped.
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material.mainTexture = pTexture;
        }
    }

    /// <summary>
    /// Used by OnGamePaused to turn shadow casting off while paused and back on afterwards.
    /// </summary>
    private void SetShadowsActive(bool pValue)
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            if (pValue)
            {
                _renderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            }
            else
            {
                _renderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }
    }

    private void RefreshVariables()
    {
        // Lazy creation keeps the lists across pool reuse; ClearDirectionsToCheck resets the flags
        // instead of reallocating.
        if (_directionsToCheck == null)
        {
            _directionsToCheck = new List<bool>(new bool[4]);
        }
        if (_directionsOffset == null)
        {
            _directionsOffset = new List<Vector3>(new Vector3[] { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1), new Vector3(0, -1, 0) });
        }
    }
    // Update is called once per frame
    private void Update()
    {
        // The countdown stops while frozen, after the character dies, during any pause or banner,
        // or while the time-freeze countdown runs; the animator speed step below still runs.
        if (_bombActive && !_isFrozen && !GameManager.Instance.CharacterDead && !GameManager.Instance.GamePaused && !GameManager.Instance.GamePausedByBanner && !TimeFreezeCountdownLogic.Instance.IsActive)
        {
            _timeToExplode -= Time.deltaTime;
            // At 0.32 seconds left the character is warned and the pre-explosion animation is
            // triggered, each once per activation thanks to their flags.
            if (_timeToExplode < 0.32f)
            {
                if (!_testPreexplosion)
                {
                    _testPreexplosion = true;
                    GameManager.Instance.Character.TestExplosion();
                }

                if (!_preExplosionDone)
                {
                    if (_bombVisualsAnimator != null)
                    {
                        _bombVisualsAnimator.SetTrigger(PRE_EXPLOSION_TRIGGER);
                    }
                    _preExplosionDone = true;
                }
            }
            // Enemy bombs enter their anticipation state earlier, at 0.5 seconds left.
            if (IsAnEnemyBomb() && !_preExplosionEnemyDone)
            {
                if (_timeToExplode < 0.5f)
                {
                    _preExplosionEnemyDone = true;
                    _enemy.ChangeState(EnemyController.EnemyState.Anticipation, null);
                }
            }

            // If Explode's own guards decline, for example during a power-up pause, the countdown
            // stays below zero and Update calls it again each frame until it succeeds and clears
            // _bombActive.
            if (_timeToExplode < 0.0f)
            {
                Explode();
            }
        }
        // A speed of 0 marks the animator as paused or frozen (set by Pause and FreezeBomb), so it
        // is left alone; otherwise it follows the game speed but never drops below 1, so a
        // multiplier of 0.5 still plays at 1.
        if (_bombVisualsAnimator.speed != 0f)
        {
            _bombVisualsAnimator.speed = Mathf.Max(1f, GameManager.SPEED_MULTIPLIER);
        }
    }

    public void OnGamePaused(bool pValue)
    {
        if (pValue)
        {
            SetShadowsActive(false);
        }
        else
        {
            SetShadowsActive(true);
        }
    }

    private void OnEnable()
    {
        // Handlers added here are removed in OnDisable; the landed delegate relays the landing
        // animation event to BombFinishedBeingPlaced.
        GameManager.Instance.onGamePaused += OnGamePaused;

        _bombLandedDelegate.OnEventFired += BombFinishedBeingPlaced;

        if (TimeFreezeCountdownLogic.Instance != null)
        {
            TimeFreezeCountdownLogic.Instance.onTimeFreeze += OnTimeFreeze;
        }
    }

    private void OnDisable()
    {
        GameManager.Instance.onGamePaused -= OnGamePaused;
        _bombLandedDelegate.OnEventFired -= BombFinishedBeingPlaced;
        if (TimeFreezeCountdownLogic.Instance != null && TimeFreezeCountdownLogic.Instance.onTimeFreeze != null)
        {
            TimeFreezeCountdownLogic.Instance.onTimeFreeze -= OnTimeFreeze;
        }
    }

    public bool ForceFall { get { return _forceFall; } set { _forceFall = value; } }

    public bool IsGoldBomb { get { return _isGoldBomb; } }

    /// <summary>
    /// After this call, or ResetEnemiesBossState which sets the same four flags, the next bomb of
    /// each enemy type in boss mode falls from the sky again.
    /// </summary>
    public static void ResetAllEnemiesFlags()
    {
        firstCrossEnemy = true;
        firstCircleEnemy = true;
        firstHorizontalEnemy = true;
        firstVerticalEnemy = true;
    }

    /// <summary>
    /// Has a side effect: for an enemy type in boss mode it consumes that type's first-fall flag,
    /// so it must be called only once per placement. Outside boss mode enemy bombs never fall from
    /// the sky; player bombs always do.
    /// </summary>
    private bool ShouldAppearFromSky()
    {
        if (GameManager.currentGameMode != GameMode.Boss && IsAnEnemyBomb())
        {
            return false;
        }
        if (_bombType == ElementBombType.CrossEnemy)
        {
            if (firstCrossEnemy)
            {
                firstCrossEnemy = false;
                return true;
            }
            return false;
        }
        else if (_bombType == ElementBombType.HorizontalEnemy)
        {
            if (firstHorizontalEnemy)
            {
                firstHorizontalEnemy = false;
                return true;
            }
            return false;
        }
        else if (_bombType == ElementBombType.VerticalEnemy)
        {
            if (firstVerticalEnemy)
            {
                firstVerticalEnemy = false;
                return true;
            }
            return false;
        }
        else if (_bombType == ElementBombType.ThreeByThreeEnemy)
        {
            if (firstCircleEnemy)
            {
                firstCircleEnemy = false;
                return true;
            }
            return false;
        }
        return true;
    }

    public static void ResetEnemiesBossState()
    {
        firstCircleEnemy = true;
        firstVerticalEnemy = true;
        firstHorizontalEnemy = true;
        firstCrossEnemy = true;
    }

    /// <summary>
    /// Arms the bomb and decides how it arrives. ActivateBomb sets the countdown to duration times
    /// tempo; a timed fall adds its delay, while a forced drop replaces it with the plain duration.
    /// Example: duration 4 and tempo 2 give 8 seconds; a fall delay of 0.7 makes 8.7, whereas a
    /// forced drop sets 4.
    /// </summary>
    public override void PlaceElement()
    {
        // A pooled bomb may have been frozen before; this clears it for the new placement.
        _isFrozen = false;
        base.PlaceElement();

        _tutorialObject.gameObject.SetActive(false);

        RefreshVariables();

        _bombDuration = GameManager.Instance.GetBombDuration();

        // Visuals stay hidden until DelayFall or a forced drop shows them.
        _bombVisualsAnimator.gameObject.SetActive(false);

        if (_bombFrozenOverlayAnimator != null)
        {
            _bombFrozenOverlayAnimator.gameObject.SetActive(true);
        }
        if (_bombFrozenOverlayAnimator != null && _bombFrozenOverlayAnimator.isInitialized)
        {
            _bombFrozenOverlayAnimator.SetTrigger("Reset");
        }

        // ActivateBomb must run before the branches below, since they add to or overwrite the
        // _timeToExplode it sets.
        ActivateBomb();
        // _falling is set only by FallingFlagRoutine after a timed fall starts; forced drops keep
        // it false, so they never cause an enemy stomp on landing.
        _falling = false;

        if (!GameManager.Instance.CurrentWave.IsTutorial)
        {
            if (GameManager.Instance.IsInStaticMission())
            {
                if (ShouldAppearFromSky())
                {
                    // The delay is up to a quarter of the bomb duration and is added to the
                    // countdown so the fuse after landing is not shortened; with a duration of 4
                    // it lies in [0, 1).
                    float randomTime = UnityEngine.Random.Range(0f, GameManager.Instance.GetBombDuration() / 4);
                    _delayFallTimer.StartTiming(randomTime, true, DelayFall);
                    _timeToExplode += randomTime;
                }
                else
                {
                    if (IsAnEnemyBomb())
                    {
                        _bombVisualsAnimator.gameObject.SetActive(true);
                    }
                    // Forced drop: the bomb appears already landed and the countdown is reset to
                    // the base duration, dropping any tempo multiplier applied in ActivateBomb.
                    ForceFall = true;
                    _bombVisualsAnimator.SetTrigger(FORCE_DROP_TRIGGER);
                    _timeToExplode = GameManager.Instance.GetBombDuration();

                    if (IsAnEnemyBomb() && _enemy)
                    {
                        _enemy.ChangeState(EnemyController.EnemyState.TeleportIn);
                        // The extra half second covers the enemy's teleport-in.
                        _timeToExplode += 0.5f;
                    }

                    _landed = true;
                }
            }
            else if (ShouldAppearFromSky())
            {
                float fallDelay = 0;
                if (IsAnEnemyBomb())
                {
                    // Enemy bombs outside static missions wait a fixed 1.3 seconds before falling,
                    // and that wait is also added to the countdown.
                    fallDelay = 1.3f;
                    _bombVisualsAnimator.gameObject.SetActive(true);
                    _delayFallTimer.StartTiming(fallDelay, true, DelayFall);
                    _timeToExplode += fallDelay;
                }
                else
                {
                    if (_forceFall)
                    {
                        fallDelay = 0f;
                    }

                    // The integer range gives 0 to 99, so values 71 to 99 (29 of 100) fall at once
                    // without extending the countdown; the rest wait a random delay that is added
                    // to it.
                    int randomFall = UnityEngine.Random.Range(0, 100);

                    if (randomFall > 70)
                    {
                        fallDelay = 0;
                        _delayFallTimer.StartTiming(fallDelay, true, DelayFall);
                    }
                    else
                    {
                        fallDelay = UnityEngine.Random.Range(0f, GameManager.Instance.GetBombDuration() / 4f);
                        _delayFallTimer.StartTiming(fallDelay, true, DelayFall);
                        _timeToExplode += fallDelay;
                    }
                }
            }
            else
            {
                ForceFall = true;
                _bombVisualsAnimator.gameObject.SetActive(true);
                _bombVisualsAnimator.SetTrigger(FORCE_DROP_TRIGGER);
                _timeToExplode = GameManager.Instance.GetBombDuration();

                if (IsAnEnemyBomb() && _enemy)
                {
                    _enemy.ChangeState(EnemyController.EnemyState.TeleportIn);
                    _timeToExplode += 0.5f;
                }

                _landed = true;
            }
        }
        else
        {
            // Tutorial waves always fall after 0.1 seconds and do not extend the countdown.
            _delayFallTimer.StartTiming(0.1f, true, DelayFall);
        }

        // A bomb placed during a pause keeps its fall timer paused until Unpause resumes it.
        if (GameManager.Instance.GamePaused ||
           GameManager.Instance.GamePausedByBanner ||
           TimeFreezeCountdownLogic.Instance.IsActive)
        {
            _delayFallTimer.Pause();
        }
    }

    /// <summary>
    /// Timer callback that starts the fall animation; the landing animation later fires
    /// BombFinishedBeingPlaced. Speed is set to 1 so the fall plays even if Pause or FreezeBomb had
    /// left it at 0.
    /// </summary>
    public bool DelayFall()
    {
        StartCoroutine(FallingFlagRoutine());

        _bombVisualsAnimator.speed = 1;
        _bombVisualsAnimator.gameObject.SetActive(true);
        _bombVisualsAnimator.SetTrigger(FALL_ANIMATION);

        if (_enemy != null)
        {
            _enemy.ChangeState(EnemyController.EnemyState.Falling);
        }

        return true;
    }

    /// <summary>
    /// Sets _falling only 0.3 seconds into the fall, so Falling reads true only for bombs that
    /// dropped through DelayFall.
    /// </summary>
    private IEnumerator FallingFlagRoutine()
    {
        yield return new WaitForSeconds(0.3f);
        _falling = true;
    }

    /// <summary>
    /// Landing handler. While the freeze power-up is freezing bombs, the landed bomb freezes at
    /// once and skips the stomp, tutorial object and placement-count steps; otherwise enemy bombs
    /// that fell stomp their cell and the per-type placement count rises.
    /// </summary>
    public void BombFinishedBeingPlaced()
    {
        _landed = true;

        AudioManager.Instance.PlayAudio(AudioTracks.BombLanded);

        PoolableObject bombLanded = PoolManager.Instance.GetItem(PoolableObjectType.BombLandedEffect);
        bombLanded.ActivateElement();
        // The effect is parented to the hit area so it stays with the cell.
        bombLanded.transform.position = _hitArea.transform.position;
        bombLanded.transform.parent = _hitArea.transform;

        if (_enemy != null)
        {
            _enemy.ChangeState(EnemyController.EnemyState.Recovery);
        }

        if (FreezeCountdownLogic.IsFreezingBombs)
        {
            FreezeBomb();
        }
        else
        {
            if (IsAnEnemyBomb() && Falling)
            {
                GameManager.Instance.DoBombEnemyStomp(_bombType, new Vector2(_hitArea.MatrixX, _hitArea.MatrixY), transform.position);
            }

            if (_displayeTutorialArrows || GameManager.Instance.CurrentWave.IsTutorial)
            {
                _tutorialObject.gameObject.SetActive(true);
            }
            else
            {
                _tutorialObject.gameObject.SetActive(false);
            }
            _tutorialObject.gameObject.SetActive(false);

            // The bound check skips enemy types, whose enum values 4 to 7 lie past the four
            // counters.
            if (_bombsPlacedPerType.Length > ((int)_bombType))
            {
                _bombsPlacedPerType[(int)_bombType] = _bombsPlacedPerType[(int)_bombType] + 1;
            }
        }
    }

    public bool IsAnEnemyBomb()
    {
        return _bombType == ElementBombType.CrossEnemy || _bombType == ElementBombType.HorizontalEnemy || _bombType == ElementBombType.VerticalEnemy || _bombType == ElementBombType.ThreeByThreeEnemy;
    }

    /// <summary>
    /// Arrows stay enabled until every counted type exceeds ARROWS_TUTORIAL_COUNTER placements.
    /// Example: counts {2, 3, 1, 5} contain a 1, so auxBool ends false and arrows stay on; {2, 2,
    /// 2, 2} turn them off.
    /// </summary>
    public static void ValidateTutorialArrows()
    {
        bool auxBool = true;
        for (int i = 0; i < _bombsPlacedPerType.Length; i++)
        {
            if (_bombsPlacedPerType[i] <= ARROWS_TUTORIAL_COUNTER)
            {
                auxBool = false;
            }
        }
        _displayeTutorialArrows = !auxBool;
    }

    private void ActivateBomb()
    {
        // Subscribes to both power-up logics; ResetElement and Explode remove the same handler
        // from both.
        FreezeCountdownLogic.Instance.AddOberver(OnPowerUpsStateChanged);
        CoinCountdownLogic.Instance.AddOberver(OnPowerUpsStateChanged);

        _testPreexplosion = false;
        _preExplosionDone = false;
        _bombActive = true;
        _enemyActive = true;
        // Countdown length is duration times tempo; a 3 second duration with tempo 2 gives 6
        // seconds.
        _bombTime = _bombDuration * _tempoMultiplier;
        _timeToExplode = _bombTime;

        // Matches the look to whether the coin power-up is already running when the bomb is armed.
        RefreshBombLooks(CoinCountdownLogic.Instance.CoinsActive);
    }

    /// <summary>
    /// Once a gold bomb has landed its look is locked; before landing, or for a bomb not yet gold,
    /// the texture and coin object follow pValue. Nothing changes when no coin object is assigned.
    /// </summary>
    private void RefreshBombLooks(bool pValue)
    {
        if (!_isGoldBomb || !_landed)
        {
            if (_coinObject != null)
            {
                if (pValue)
                {
                    _isGoldBomb = true;
                    SetRenderTexture(_coinsBombSprite);
                    _coinObject.SetActive(true);
                }
                else
                {
                    _coinObject.SetActive(false);
                    SetRenderTexture(_environmentSprite);
                }
            }
        }
    }

    /// <summary>
    /// Frozen bombs ignore coin changes so they keep the environment texture set by FreezeBomb.
    /// </summary>
    private void OnPowerUpsStateChanged(PowerupType pType, bool pIsActive)
    {
        if (pType == PowerupType.CoinPowerup && !_isFrozen)
        {
            RefreshBombLooks(pIsActive);
        }
    }

    /// <summary>
    /// Stops any line spread and clears the landed, frozen and enemy-anticipation state and both
    /// power-up subscriptions before the base class resets the element.
    /// </summary>
    public override void ResetElement(bool pOutOfBoundaries = false)
    {

        if (_bombSpreadTimer != null)
        {
            _bombSpreadTimer.Stop();
        }

        _landed = false;
        _isFrozen = false;
        _preExplosionEnemyDone = false;
        CoinCountdownLogic.Instance.RemoveOberver(OnPowerUpsStateChanged);
        FreezeCountdownLogic.Instance.RemoveOberver(OnPowerUpsStateChanged);
        _bombVisualsAnimator.SetTrigger("Reset");
        base.ResetElement(false);
    }

    private void DisableVisuals()
    {
        _bombVisualsAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// The guards repeat Update's conditions, except that the power-up pause replaces the banner
    /// pause and time-freeze checks. A bomb no longer in use is simply reset; otherwise the cell
    /// under the bomb is hit first, then the pattern for its type.
    /// </summary>
    public void Explode()
    {
        if (_bombActive && !_isFrozen && !GameManager.Instance.CharacterDead && !GameManager.Instance.GamePaused && !GameManager.Instance.GamePausedByPowerUp)
        {
            if (_isInUse)
            {
                _bombActive = false;

                if (_isGoldBomb)
                {
                    AudioManager.Instance.PlayAudio(AudioTracks.CoinBombExplosion, false, true);
                }
                else
                {
                    if (GameManager.Instance.IsInStaticMission())
                    {
                        AudioManager.Instance.PlayAudio(AudioTracks.BombExplosion);
                    }
                    else
                    {
                        AudioManager.Instance.PlayAudio(AudioTracks.BombExplosion, false, true);
                    }
                }
                AudioManager.Instance.PlayAudio(AudioTracks.BombExplosion, false, true);
                PoolableObject bombExplosion = PoolManager.Instance.GetItem(PoolableObjectType.BombExplosionEffect);

                bombExplosion.ActivateElement();
                bombExplosion.transform.position = _hitArea.transform.position;
                bombExplosion.transform.parent = _hitArea.transform;

                CameraController.Instance.Shake(CameraController.ShakeType.ShakeSmall);
                // A disabled collider is no longer returned by physics queries, so later overlap
                // checks do not find this bomb.
                GetComponent<BoxCollider>().enabled = false;

                CheckSingleHitAreaAndExplode(this.transform.position);

                // Square types hit all eight neighbours at once; the enemy version adds the four
                // cells two steps away, 13 cells in total.
                if (_bombType == ElementBombType.ThreeByThree || _bombType == ElementBombType.ThreeByThreeEnemy)
                {
                    Vector3 auxVector3 = transform.position;

                    CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x + GameManager.GRID_ELEMENT_WIDTH, auxVector3.y, auxVector3.z));
                    CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x - GameManager.GRID_ELEMENT_WIDTH, auxVector3.y, auxVector3.z));
                    CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x, auxVector3.y, auxVector3.z + GameManager.GRID_ELEMENT_HEIGHT));
                    CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x, auxVector3.y, auxVector3.z - GameManager.GRID_ELEMENT_HEIGHT));

                    CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x + GameManager.GRID_ELEMENT_WIDTH, auxVector3.y, auxVector3.z + GameManager.GRID_ELEMENT_HEIGHT));
                    CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x - GameManager.GRID_ELEMENT_WIDTH, auxVector3.y, auxVector3.z + GameManager.GRID_ELEMENT_HEIGHT));
                    CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x + GameManager.GRID_ELEMENT_WIDTH, auxVector3.y, auxVector3.z - GameManager.GRID_ELEMENT_HEIGHT));
                    CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x - GameManager.GRID_ELEMENT_WIDTH, auxVector3.y, auxVector3.z - GameManager.GRID_ELEMENT_HEIGHT));

                    if (_bombType == ElementBombType.ThreeByThreeEnemy)
                    {
                        CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x + GameManager.GRID_ELEMENT_WIDTH * 2, auxVector3.y, auxVector3.z));
                        CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x - GameManager.GRID_ELEMENT_WIDTH * 2, auxVector3.y, auxVector3.z));
                        CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x, auxVector3.y, auxVector3.z + GameManager.GRID_ELEMENT_HEIGHT * 2));
                        CheckSingleHitAreaAndExplode(new Vector3(auxVector3.x, auxVector3.y, auxVector3.z - GameManager.GRID_ELEMENT_HEIGHT * 2));
                    }
                }
                else if (_bombType == ElementBombType.Horizontal || _bombType == ElementBombType.HorizontalEnemy)
                {
                    // Line types only mark directions here and let StartBombRepeating walk outward
                    // one cell per timer tick.
                    ClearDirectionsToCheck();
                    _directionsToCheck[0] = true;
                    _directionsToCheck[1] = true;
                    StartBombSpread();
                }
                else if (_bombType == ElementBombType.Vertical || _bombType == ElementBombType.VerticalEnemy)
                {
                    ClearDirectionsToCheck();
                    _directionsToCheck[2] = true;
                    _directionsToCheck[3] = true;
                    StartBombSpread();
                }
                else if (_bombType == ElementBombType.Cross || _bombType == ElementBombType.CrossEnemy)
                {
                    _directionsToCheck[2] = true;
                    _directionsToCheck[3] = true;
                    _directionsToCheck[0] = true;
                    _directionsToCheck[1] = true;
                    StartBombSpread();
                }

                CoinCountdownLogic.Instance.RemoveOberver(OnPowerUpsStateChanged);
                FreezeCountdownLogic.Instance.RemoveOberver(OnPowerUpsStateChanged);

                // Enemy bombs stay to shoot and then teleport out, which resets them; player
                // square bombs reset now, and player line bombs reset when StartBombRepeating ends
                // the spread.
                if (IsAnEnemyBomb())
                {
                    _enemy.ChangeState(EnemyController.EnemyState.Shooting);
                    StartCoroutine(TeleportRoutine());
                }
                else
                {
                    if (_bombType == ElementBombType.ThreeByThree)
                    {
                        ResetElement();
                    }
                    // Visuals hide at once, even while a line spread is still running.
                    DisableVisuals();
                }
            }
            else
            {
                ResetElement();
            }
        }
    }

    /// <summary>
    /// Half a second after the shot the enemy teleports out, with OnTeleportOutCompleted passed as
    /// the completion callback.
    /// </summary>
    private IEnumerator TeleportRoutine()
    {
        yield return new WaitForSeconds(0.5f);

        _enemy.ChangeState(EnemyController.EnemyState.TeleportOut, OnTeleportOutCompleted);
    }

    /// <summary>
    /// Reports the enemy bomb as exploded, then clears its flags and resets the element.
    /// </summary>
    private void OnTeleportOutCompleted()
    {
        GameManager.Instance.OnEnemyExploded(this, true);

        _bombActive = false;
        _enemyActive = false;
        DisableVisuals();
        ResetElement();
    }

    private void OnTeleportInCompleted()
    {

    }

    public override void ActivateElement()
    {
        base.ActivateElement();
    }

    /// <summary>
    /// Clears state flags so a pooled bomb is not reused as gold, frozen, landed or armed.
    /// </summary>
    public override void ReturnToPool()
    {
        _isGoldBomb = false;
        _isFrozen = false;
        _landed = false;
        _bombActive = false;
        _enemyActive = false;
        base.ReturnToPool();
    }

    /// <summary>
    /// Only a landed bomb can freeze. _isFrozen stops the countdown in Update and blocks Explode,
    /// and speed 0 keeps Update from restoring the animator; PlaceElement, ResetElement and
    /// ReturnToPool clear the frozen state. The texture returns to normal even for a gold bomb.
    /// </summary>
    public void FreezeBomb()
    {
        if (_landed && _bombFrozenOverlayAnimator != null)
        {
            _bombFrozenOverlayAnimator.gameObject.SetActive(true);

            _tutorialObject.SetActive(false);

            _isFrozen = true;
            _bombVisualsAnimator.speed = 0;
            _sparks.SetActive(false);
            SetRenderTexture(_environmentSprite);
            _bombFrozenOverlayAnimator.SetTrigger("Freeze");

            AudioManager.Instance.PlayAudio(AudioTracks.BombFreeze);

            Messenger.Broadcast(DodgeEventType.FrozeBomb);

            PoolableObject bombFreeze = PoolManager.Instance.GetItem(PoolableObjectType.BombFrozenEffect);
            bombFreeze.ActivateElement();
            bombFreeze.transform.position = _hitArea.transform.position;
            bombFreeze.transform.parent = _hitArea.transform;

            _bombVisualsAnimator.SetTrigger(RESET_SCALE_ANIMATION_TRIGGER);
        }
    }

    private void ClearDirectionsToCheck()
    {
        for (int i = 0; i < _directionsToCheck.Count; i++)
        {
            _directionsToCheck[i] = false;
        }
    }

    private void StartBombSpread()
    {
        // The spread starts one cell out, because Explode already hit the bomb's own cell.
        _spreadOffset = 1;

        _bombSpreadTimer.StartTiming(TIME_TO_WAIT_PER_EXPLOSION_CELL, false, StartBombRepeating);
    }

    /// <summary>
    /// One spread step per tick. Each live direction checks the cell _spreadOffset cells away and
    /// stays live only while that check returns true. Example: a horizontal bomb with a wall two
    /// cells to the right checks both sides at 1, then the wall at +2 stops the right side while
    /// the left goes on to -2, -3 and beyond until it also stops.
    /// </summary>
    private bool StartBombRepeating()
    {
        for (int i = 0; i < _directionsToCheck.Count; i++)
        {
            if (_directionsToCheck[i])
            {
                Vector3 sumVector = new Vector3(_directionsOffset[i].x * _spreadOffset * GameManager.GRID_ELEMENT_WIDTH, 0, _directionsOffset[i].y * _spreadOffset * GameManager.GRID_ELEMENT_WIDTH);
                Vector3 posToCheck = transform.position + sumVector;

                _directionsToCheck[i] = CheckSingleHitAreaAndExplode(posToCheck);
            }
        }

        bool allDirectionsChecked = true;
        for (int i = 0; i < _directionsToCheck.Count; i++)
        {
            if (_directionsToCheck[i])
            {
                allDirectionsChecked = false;
            }
        }

        // When every direction has stopped the timer ends; player bombs reset here, while enemy
        // bombs wait for their teleport-out.
        if (allDirectionsChecked)
        {
            _bombSpreadTimer.Stop();
            if (!IsAnEnemyBomb())
            {
                ResetElement();
            }
        }
        else
        {
            // Advanced only while some direction is still live, so the next tick looks one cell
            // further out.
            _spreadOffset++;
        }

        return true;
    }

    private void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Affects one cell and reports whether a spread may continue past it. The box is one cell wide
    /// and deep and tall enough to catch objects at any height. A wall-layer hit stops the spread:
    /// breakable walls and destroyable trees are destroyed, and enemy bombs also make that area
    /// dangerous. Otherwise the first collider that is another bomb, an explosion or a hit area
    /// lets the spread continue, and a hit area is also made dangerous; an empty cell returns
    /// false.
    /// </summary>
    private bool CheckSingleHitAreaAndExplode(Vector3 pPositionToCheck)
    {
        bool returnFlag = false;

        pointsToDraw.Add(pPositionToCheck);
        Collider[] hits = Physics.OverlapBox(pPositionToCheck, new Vector3(GameManager.GRID_ELEMENT_WIDTH * 0.5f, GameManager.GRID_ELEMENT_HEIGHT * 10, GameManager.GRID_ELEMENT_HEIGHT * 0.5f), Quaternion.Euler(Vector3.zero), _bombAffectMask);

        bool otherBombFound = false;

        // This pass runs first so a wall in the cell keeps the hit area there from being marked by
        // the second pass.
        for (int i = 0; i < hits.Length && !otherBombFound; i++)
        {
            if (hits[i].gameObject.layer == LayerMask.NameToLayer("Wall"))
            {
                WallScript hittedElement = hits[i].gameObject.GetComponent<WallScript>();

                if (hittedElement != null)
                {
                    if (hittedElement.IsBreaable)
                    {
                        hittedElement.DestroyElement(_bombColor, transform.position);
                        if (_isEnemy)
                        {
                            hittedElement.HitArea.MakeAreaDangerous(_bombColor, _isGoldBomb, false, transform.position, false, _isEnemy);
                        }
                    }
                }
                else
                {
                    //Branch check
                    TreeObstacle obstacle = hits[i].gameObject.GetComponent<TreeObstacle>();
                    if (obstacle != null && obstacle.IsDestroyable)
                    {
                        obstacle.DestroyElement(_bombColor, transform.position);
                        if (_isEnemy)
                        {
                            obstacle.HitArea.MakeAreaDangerous(_bombColor, _isGoldBomb, false, base.transform.position, false, _isEnemy);
                        }
                    }
                }

                returnFlag = false;
                otherBombFound = true;
            }
        }

        // Skipped entirely once a wall was found, because the same flag ends both loops.
        for (int i = 0; i < hits.Length && !otherBombFound; i++)
        {
            if (hits[i].gameObject.layer == LayerMask.NameToLayer("Bomb") && hits[i].gameObject != this.gameObject)
            {
                returnFlag = true;
                otherBombFound = true;
            }
            else if (hits[i].gameObject.layer == LayerMask.NameToLayer("Explosion"))
            {
                returnFlag = true;
                otherBombFound = true;
            }
            else if (hits[i].gameObject.layer == LayerMask.NameToLayer("HitArea"))
            {
                HitAreaScript hitArea = hits[i].gameObject.GetComponent<HitAreaScript>();
                // The bomb's own cell is marked with the centre flag set; every other cell passes
                // false.
                if (pPositionToCheck == transform.position)
                {
                    hitArea.MakeAreaDangerous(_bombColor, _isGoldBomb, true, transform.position, false, _isEnemy);
                }
                else
                {
                    hitArea.MakeAreaDangerous(_bombColor, _isGoldBomb, false, transform.position, false, _isEnemy);
                }
                returnFlag = true;
                otherBombFound = true;
            }
        }

        return returnFlag;
    }

    /// <summary>
    /// Remaining time in whole bomb durations, rounded up. Example: duration 2 with 3.1 seconds
    /// left gives ceil(1.55) = 2; 0.4 seconds left gives 1.
    /// </summary>
    public override int GetDataValue()
    {
        return Mathf.CeilToInt(_timeToExplode / _bombDuration);
    }

    public override void Pause()
    {
        if (_delayFallTimer != null)
        {
            _delayFallTimer.Pause();
        }

        if (_bombSpreadTimer != null)
        {
            _bombSpreadTimer.Pause();
        }

        PauseSparkAnimators(true);
        // Speed 0 also tells Update to stop adjusting the visuals until Unpause sets a new speed.
        _bombVisualsAnimator.speed = 0;

        base.Pause();
    }

    private void PauseSparkAnimators(bool pPause)
    {
        for (int i = 0; i < _sparkAnimators.Length; i++)
        {
            if (pPause)
            {
                _sparkAnimators[i].speed = 0;
            }
            else
            {
                _sparkAnimators[i].speed = 1;
            }
        }
    }

    /// <summary>
    /// Nothing resumes while the time-freeze countdown is active; a later OnTimeFreeze(false) does
    /// it. Speed is capped at 4 here, and while it is not 0 Update replaces it on the next frame
    /// with the uncapped game speed, at least 1.
    /// </summary>
    public override void Unpause()
    {
        if (!TimeFreezeCountdownLogic.Instance.IsActive)
        {
            _delayFallTimer.Resume();
            if (_bombSpreadTimer != null)
            {
                _bombSpreadTimer.Resume();
            }
            _bombVisualsAnimator.speed = Mathf.Min(GameManager.SPEED_MULTIPLIER, 4f);
            PauseSparkAnimators(false);
        }

        base.Unpause();
    }
}
