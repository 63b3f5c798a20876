/*
 * Drives the player character on a grid of hit areas. It moves the character between cells, reacts
 * to bomb hits, and swaps the visual model as squad members are used up. A bomb hit passes through
 * ordered checks (death, invulnerability, Cubezilla, shield) before the current member is killed.
 * If members remain, the game pauses, RefreshSelectedCharacter dequeues the next one, and a
 * coroutine restores play. Relocate reparents the character under the target cell, sets movement
 * animator parameters and spawns teleport and trail effects. Boost and Cubezilla flags are read by
 * Relocate and OnBombHit, while Update handles cooldowns, boost polling, trail spawning, the
 * singed window and timer pausing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rays;

public class MainCharacter : GameElement
{
    /// <summary>
    /// Bounds in seconds for the random wait before the bomb explosion idle animation may play
    /// again. ExplosionTimer draws a new value between them each time.
    /// </summary>
    private const float MIN_WAIT_TIME = 8f;
    private const float MAX_WAIT_TIME = 15f;
    /// <summary>
    /// Seconds the singed window stays open after the first singed direction arrives. Explosions
    /// that land within it are scored together as one event.
    /// </summary>
    private const float SINGED_CHECKING_TIME = 0.5f;
    /// <summary>
    /// Number of debug animations. NextAnimationIndex and PreviousAnimationIndex keep
    /// _currentDebugAnimation within 0 to 6.
    /// </summary>
    private const int NUMBER_DEBUG_ANIMATIONS = 7;

    /// <summary>
    /// Animator parameter names. Each must match a parameter in the character prefab's controller
    /// or, for the parent triggers, in _visualParentAnimator's controller.
    /// </summary>
    private const string X_AXIS = "MoveXAxis";
    private const string Y_AXIS = "MoveYAxis";
    private const string MOVE_TRIGGER = "Move";
    private const string LONG_DASH_BOOL = "LongDash";
    private const string DIE_TRIGGER = "Die";
    private const string EXPLOSION_TRIGGER = "BombExplosion";
    private const string IDLE_SELECTION = "SelectedIdle";
    private const string SPIN_TRIGGER = "Spin";
    private const string RESET_TRIGGER = "Reset";
    private const string CUBEZILLA_TRIGGER = "Cubezilla";
    private const string CUBEZILLA_TOGGLE = "IsCubezilla";
    private const string STRETCH_TRIGGER = "Stretch";
    private const string RESET_SMOOTH = "ResetToIdle";
    private const string BOOST_MODE_TRIGGER = "BoostMode";
    private const string LEVEL_TRANSITION_TRIGGER = "LevelTransition";
    private const string INTRO_TRIGGER = "Intro";
    private const string DEBUG_ANIM_TRIGGER = "ShowDebugAnim";
    private const string DEBUG_ANIM_INDEX = "DebugAnimIndex";
    private const string CLOCK_BELLS_BOOL = "BellActive";
    private const string BIG_TRIGGER = "GetBig";
    private const string SMALL_TRIGGER = "GetSmall";
    /// <summary>
    /// Uses the same "Reset" name as RESET_TRIGGER, but it is always set on _visualParentAnimator
    /// rather than the character animator.
    /// </summary>
    private const string RESET_PARENT_TRIGGER = "Reset";
    private const string ENTER_TRIGGER = "Enter";
    private const string IN_TRIGGER = "In";
    private const string EXIT_TRIGGER = "Exit";
    private const string OUT_TRIGGER = "Out";
    public const int MatrixValue = -3;
    /// <summary>
    /// Exclusive upper bound for the integer Random.Range in StartGame, so IDLE_SELECTION is set to
    /// 0 or 1.
    /// </summary>
    private const int numberOfIdles = 2;

    /// <summary>
    /// Id of the character whose prefab is currently shown. RefreshSelectedCharacter sets it from
    /// the game data.
    /// </summary>
    private string _currentCharacterId = string.Empty;

    //Game values
    private bool _characterDead;
    [SerializeField]
    private Characters.VisualCharacter _visualCharacter = null;
    [SerializeField]
    private CharacterGear _gear = null;
    [SerializeField]
    private GameObject _coinEffect = null;
    [SerializeField]
    private GameObject _freezeEffect = null;
    [SerializeField]
    private Transform _visualCharacterParent = null;
    [SerializeField]
    private Animator _visualParentAnimator = null;
    /// <summary>
    /// Found in the children of the current visual prefab and reassigned on every refresh. Triggers
    /// set before a refresh stay on the destroyed prefab.
    /// </summary>
    private Animator _animator;
    /// <summary>
    /// Captured in Awake from the serialized visual and applied to every prefab instantiated
    /// afterwards.
    /// </summary>
    private Vector3 _initialVisualCharacterPostiion;
    private Vector3 _initialVisualCharacterScale;

    //timers
    private bool _playExplosionAnim;

    //position
    private HitAreaScript _currentCell;
    public HitAreaScript CurrentCell
    {
        get { return _currentCell; }
    }

    /// <summary>
    /// Raised for a few seconds by StartInvulnerableTime. While it is true, OnBombHit returns
    /// immediately.
    /// </summary>
    private bool _invulnerable;
    //Boost power up values
    private bool _onBoostMode;
    private bool _onCubezillaMode;
    /// <summary>
    /// True during Cubezilla transformations and the level exit and enter routines. While it is
    /// set, Relocate ignores moves unless they are forced.
    /// </summary>
    private bool _onTransition;
    public string CurrentCharacterId { get { return _currentCharacterId; } }
    public bool IsCharacterDead { get { return _characterDead; } }
    public HitAreaScript HitArea { get { return _currentCell; } }
    public bool OnTransition { get { return _onTransition; } set { _onTransition = value; } }
    public Characters.VisualCharacter VisualCharacterReference { get { return _visualCharacter; } }
    public bool OnBoostMode { get { return _onBoostMode; } }
    public bool OnCubezillaMode { get { return _onCubezillaMode; } }
    /// <summary>
    /// Cubezilla mode grants bomb stomping regardless of the selected character's own flag.
    /// </summary>
    public bool CanStumpBombs { get { return _onCubezillaMode || GameData.currentGameData.SelectedCharacter.canStumpBombs; } }
    public bool CanDestroyBushes { get { return GameData.currentGameData.SelectedCharacter.canDestroyBushes; } }
    public CharacterGear Gear { get { return _gear; } }

    /// <summary>
    /// Trail of the current character, taken from the pool in UpdateCharacterEffects. Relocate
    /// reparents it to each new cell, and Update replaces it with fresh instances while boosting.
    /// </summary>
    private FollowPoolableObject _trailEffect;
    private PoolableObject _idleEffect;
    #region Before Boost
    /// <summary>
    /// Set in Update once the boost animation reaches its BoostIdle state, and cleared by
    /// ExitBoostMode. While it is set, a new trail object is spawned every
    /// BOOST_PARTCILE_GENERATION_DELAY seconds.
    /// </summary>
    bool _startGeneratingTrail = false;
    const float BOOST_PARTCILE_GENERATION_DELAY = 0.2f;
    float _currentTrailGenerationTime = 0f;
    #endregion

    #region close one
    /// <summary>
    /// ShowCloseOne stores the cooldown end time, and Update clears the flag once Time.time passes
    /// it. At most one close-one popup therefore appears per 0.2 seconds.
    /// </summary>
    private bool _closeOneCoolDownActive;
    private float _timeToFinishCloseOneCoolDown;
    private const float CLOSE_ONE_COOL_DOWN = 0.2f;
    #endregion

    /// <summary>
    /// Squad members still to play, in order. RefreshSelectedCharacter dequeues the next id, and
    /// OnBombHit checks Count to choose between game over and switching member.
    /// </summary>
    private Queue<string> _selectedSquad;
    /// <summary>
    /// Ambient light captured in Awake. UpdateCharacterEffects restores it for characters that do
    /// not set their own ambient light.
    /// </summary>
    public static Color sceneDefaultLightColor;
    /// <summary>
    /// Distance in world units at or above which a move plays the long dash animation.
    /// </summary>
    private const float LONG_DASH_THRESHOLD = 10;
    /// <summary>
    /// When this is set, every Relocate spawns teleport effects. Otherwise Relocate rolls for them
    /// with a 40 percent chance.
    /// </summary>
    private bool _playTeleportSound = false;
    /// <summary>
    /// Set by LoadCustomSquad and cleared by StartGame. In Endless mode it makes deaths and
    /// refreshes use the squad queue, and it skips the squad visualizer update.
    /// </summary>
    private bool _forcingSquad;

    /// <summary>
    /// Timer component added to this GameObject the first time ValidateRandomActionState qualifies,
    /// then reused.
    /// </summary>
    private Timer _randomActionTimer;
    /// <summary>
    /// Callback from EnterBoostMode. AnticipationReady runs it and then nulls it, so it fires once
    /// per boost.
    /// </summary>
    private System.Action _onBoostAnticipationReady;

    #region animation

    public void EnableCharacterBells(bool pValue)
    {
        _animator.SetBool(CLOCK_BELLS_BOOL, pValue);
    }
    #endregion

    #region powerups
    /// <summary>
    /// Guards come first: a dead or invulnerable character, globally disabled death, or
    /// invulnerable gear all ignore the hit. forceDeath ends the run without touching character
    /// data. Cubezilla absorbs the hit by stopping Cubezilla and speed boost, and a shield absorbs
    /// it by being consumed; both grant one second of invulnerability. Any other hit kills the
    /// current member and saves.
    /// </summary>
    public void OnBombHit(bool forceDeath = false, bool hideVisuals = false)
    {
        if (_characterDead || _invulnerable || GameManager.Instance.disableDeath || _gear.Invulnerable)
        {
            return;
        }

        if (forceDeath)
        {
            GameManager.Instance.ReportDeath();
            return;
        }

        if (OnCubezillaMode)
        {
            StartCoroutine(StartInvulnerableTime());
            CubezillaLogicManager.Instance.ForceStop();
            SpeedBoostLogicManager.Instance.ForceStop();
            return;
        }

        if (_gear.HasShield())
        {
            _gear.DestroyShield();
            StartCoroutine(StartInvulnerableTime());
            return;
        }

        // In Endless mode, only a forced custom squad moves on to the next member. A normal
        // Endless run ends on the first hit that passes the checks above.
        if (GameManager.currentGameMode == GameMode.Endless)
        {
            GameData.currentGameData.GetCurrentCharacterAliveData().KillCharacter();
            if (_forcingSquad)
            {
                if (_selectedSquad.Count <= 0)
                {
                    GameManager.Instance.ReportDeath();
                }
                else
                {
                    // The two seconds of invulnerability span the swap sequence, which shows the
                    // next member at 0.75 seconds and defuses bombs at 1.05 seconds. Meanwhile the
                    // game is paused by power-up and the old visual is hidden.
                    StartCoroutine(StartInvulnerableTime(2));
                    PoolableObject effect = PoolManager.Instance.GetItem(PoolableObjectType.BombHitEffect);
                    effect.ActivateElement(this.transform.position);
                    effect.transform.SetParent(this.transform);
                    GameManager.Instance.GamePausedByPowerUp = true;
                    _visualCharacter.gameObject.SetActive(false);
                    StartCoroutine(RestoreGameAfterSquadSequence());
                }
            }
            else
            {
                GameManager.Instance.ReportDeath();
            }
            // Saves after the death has been recorded, whether the run ends or continues.
            SaveLoadManager.Save(true);
        }
        else
        {
            // Outside Endless mode, the rent on the current slot is reset and the member is killed
            // and saved before the squad queue decides whether the run continues.
            GameData.currentGameData.ResetRentingForCurrentCharactersSlot();
            GameData.currentGameData.GetCurrentCharacterAliveData().KillCharacter();
            SaveLoadManager.Save(true);
            if (_selectedSquad.Count <= 0)
            {
                GameManager.Instance.ReportDeath();
            }
            else
            {
                StartCoroutine(StartInvulnerableTime(2));
                PoolableObject effect = PoolManager.Instance.GetItem(PoolableObjectType.BombHitEffect);
                effect.ActivateElement(this.transform.position);
                effect.transform.SetParent(this.transform);
                GameManager.Instance.GamePausedByPowerUp = true;
                _visualCharacter.gameObject.SetActive(false);
                StartCoroutine(RestoreGameAfterSquadSequence());
            }
        }
    }

    /// <summary>
    /// Swap sequence started by OnBombHit. After 0.75 seconds it shows the next member:
    /// RefreshSelectedCharacter with false dequeues it and plays its intro. After 0.3 more seconds
    /// it stomps, shakes the camera and defuses active bombs, and after 2 more seconds it unpauses
    /// the game.
    /// </summary>
    private IEnumerator RestoreGameAfterSquadSequence()
    {
        yield return new WaitForSeconds(0.75f);
        {
            // A forced squad is not reported to the squad visualizer, so its status update is
            // skipped.
            if (!_forcingSquad)
            {
                SquadVisualizer.Instance.UpdateSquadStatus();
            }
            _visualCharacter.gameObject.SetActive(true);
            RefreshSelectedCharacter(false);

            yield return new WaitForSeconds(0.3f);
            GameManager.Instance.CheckGiantStump(this.transform.position);
            AudioManager.Instance.PlayAudio(AudioTracks.Stump);
            CameraController.Instance.Shake(CameraController.ShakeType.ShakeMedium);
            GameManager.Instance.DefuseActiveBombs(false, true);
            yield return new WaitForSeconds(2);

            GameManager.Instance.GamePausedByPowerUp = false;
        }

        if (GameManager.currentGameMode == GameMode.Endless && !_forcingSquad)
        {
            SpeedBoostLogicManager.Instance.ActivatePowerAfterTransformation(GameData.currentGameData.SelectedCharacter.characterType, null);
        }
    }

    /// <summary>
    /// Holds the invulnerable flag for pTime seconds. When two calls overlap, whichever finishes
    /// first clears the flag for both.
    /// </summary>
    private IEnumerator StartInvulnerableTime(float pTime = 1)
    {
        _invulnerable = true;
        yield return new WaitForSeconds(pTime);
        _invulnerable = false;
    }

    /// <summary>
    /// Places the pooled effect at the character's current world position without parenting it, so
    /// it stays where the character was.
    /// </summary>
    public void PurchaseShieldEffect()
    {
        PoolableObject effect = PoolManager.Instance.GetItem(PoolableObjectType.PurchasedShieldActivationEffect);
        effect.ActivateElement();
        effect.transform.position = transform.position;
    }

    public void GrabbedShieldEffect()
    {
        PoolableObject effect = PoolManager.Instance.GetItem(PoolableObjectType.ShieldCollectedEffect);
        effect.ActivateElement();
        effect.transform.position = transform.position;
    }
    #endregion
    #region Animation
    /// <summary>
    /// Plays the explosion idle only when the timer has elapsed and the base layer state is tagged
    /// idle, then restarts the 8 to 15 second wait. If the state is not idle, the flag stays set so
    /// a later call can play it.
    /// </summary>
    public void TestExplosion()
    {
        if (_playExplosionAnim)
        {
            if (_animator.GetCurrentAnimatorStateInfo(0).IsTag("idle"))
            {
                _animator.SetTrigger(EXPLOSION_TRIGGER);
                _playExplosionAnim = false;
                StartCoroutine(ExplosionTimer());
            }
        }
    }

    private IEnumerator ExplosionTimer()
    {
        yield return new WaitForSeconds(Random.Range(MIN_WAIT_TIME, MAX_WAIT_TIME));
        _playExplosionAnim = true;
    }

    public void SpinCharacter()
    {
        _animator.SetTrigger(SPIN_TRIGGER);
    }

    /// <summary>
    /// Shows the close-one face, a localized popup 2 units above the visual, the character's sound
    /// and its effect, then returns true. During the 0.2 second cooldown it does nothing and
    /// returns false, so callers can tell whether feedback was shown.
    /// </summary>
    public bool ShowCloseOne()
    {
        if (!_closeOneCoolDownActive)
        {
            _timeToFinishCloseOneCoolDown = Time.time + CLOSE_ONE_COOL_DOWN;
            _closeOneCoolDownActive = true;
            _visualCharacter.SetCloseOneFace();
            TextPopUp closeOne = (TextPopUp)PoolManager.Instance.GetItem(PoolableObjectType.TextPopUp);
            closeOne.ActivateElement();
            closeOne.SetText(GetColouredLocalizedText("CLOSE_ONE", "cyan"));
            closeOne.transform.position = _visualCharacter.transform.position + new Vector3(0, 2, 0);
            AudioManager.Instance.PlayAudio(GameData.currentGameData.SelectedCharacter.GetCloseOneSound());

            // A character with no close-one effect configured has the default written into its
            // data, so later calls use that default directly.
            if (GameData.currentGameData.SelectedCharacter.closeOneEffect == PoolableObjectType.None)
            {
                GameData.currentGameData.SelectedCharacter.closeOneEffect = PoolableObjectType.CloseOneEffect;
            }
            // Parented to this transform at its origin, so the effect follows the character.
            PoolableObject close = PoolManager.Instance.GetItem(GameData.currentGameData.SelectedCharacter.closeOneEffect);
            close.ActivateElement();
            close.transform.SetParent(this.transform);
            close.transform.localPosition = Vector3.zero;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike ShowCloseOne, this has no cooldown and checks each pooled item for null. Relocate
    /// adds the RiskyMove score before calling it.
    /// </summary>
    public void ShowRiskyMove()
    {
        TextPopUp closeOne = (TextPopUp)PoolManager.Instance.GetItem(PoolableObjectType.TextPopUp);
        if (closeOne != null)
        {
            closeOne.ActivateElement();
            closeOne.SetText(GetColouredLocalizedText("RISKY_MOVE", "cyan"));
            closeOne.transform.position = _visualCharacter.transform.position + new Vector3(0, 2, 0);
        }

        AudioManager.Instance.PlayAudio(AudioTracks.CloseOne);
        PoolableObject close = PoolManager.Instance.GetItem(PoolableObjectType.CloseOneEffect);
        if (close != null)
        {
            close.ActivateElement();
            close.transform.position = _visualCharacter.transform.position;
        }
        else
        {
            Debug.LogWarning("close one element not found");
        }
        SpinCharacter();
    }

    /// <summary>
    /// Same sequence as ShowRiskyMove, but with the catch text, sound and effect. It adds the
    /// RiskyMove score itself.
    /// </summary>
    public void ShowCatchEffect()
    {
        TextPopUp closeOne = (TextPopUp)PoolManager.Instance.GetItem(PoolableObjectType.TextPopUp);
        if (closeOne != null)
        {
            closeOne.ActivateElement();
            closeOne.SetText(GetColouredLocalizedText("GOOD_CATCH", "cyan"));
            closeOne.transform.position = _visualCharacter.transform.position + new Vector3(0, 2, 0);
        }

        AudioManager.Instance.PlayAudio(AudioTracks.GotNewMagicCube);
        PoolableObject catchEffect = PoolManager.Instance.GetItem(PoolableObjectType.GemCollectedEffect);
        if (catchEffect != null)
        {
            catchEffect.ActivateElement();
            catchEffect.transform.position = _visualCharacter.transform.position;
        }
        else
        {
            Debug.LogWarning("close one element not found");
        }
        SpinCharacter();

        ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.RiskyMove);
    }

    /// <summary>
    /// From 6, Next wraps to 0, and from 0, Previous wraps to 6. ExecuteAnimation then fires the
    /// debug trigger with the chosen index.
    /// </summary>
    public void NextAnimationIndex()
    {
        _currentDebugAnimation++;
        if (_currentDebugAnimation >= NUMBER_DEBUG_ANIMATIONS)
        {
            _currentDebugAnimation = 0;
        }
    }

    public void PreviousAnimationIndex()
    {
        _currentDebugAnimation--;
        if (_currentDebugAnimation < 0)
        {
            _currentDebugAnimation = NUMBER_DEBUG_ANIMATIONS - 1;
        }
    }

    public void ExecuteAnimation()
    {
        _animator.SetTrigger(DEBUG_ANIM_TRIGGER);
        _animator.SetInteger(DEBUG_ANIM_INDEX, _currentDebugAnimation);
    }
    #endregion


    /// <summary>
    /// Stores the scene ambient light and the serialized visual's local transform before
    /// RefreshSelectedCharacter destroys that visual.
    /// </summary>
    private void Awake()
    {
        sceneDefaultLightColor = RenderSettings.ambientLight;
        _initialVisualCharacterPostiion = _visualCharacter.transform.localPosition;
        _initialVisualCharacterScale = _visualCharacter.transform.localScale;
        if (GameData.currentGameData != null)//only fails in standalone developmen/optimization scene
        {
            LoadSelectedSquad();
            RefreshSelectedCharacter(true);
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menus");
        }
    }

    public void LoadSelectedSquad()
    {
        _selectedSquad = GameData.currentGameData.GetSelectedSquad();
    }

    /// <summary>
    /// The queue is kept as given, so dequeuing also consumes the caller's queue. StartGame undoes
    /// the forcing by reloading the selected squad.
    /// </summary>
    public void LoadCustomSquad(Queue<string> pCharacters)
    {
        _forcingSquad = true;
        _selectedSquad = pCharacters;
    }

    /// <summary>
    /// Marks the character dead, plays death on both animators, spawns a terrain death effect and
    /// stops the random action timer. _currentCell must be set, because TriggerDeathEffect reads
    /// it.
    /// </summary>
    public void Die()
    {
        _animator.SetTrigger(DIE_TRIGGER);
        _visualCharacter.Die();
        _characterDead = true;
        TriggerDeathEffect();
        _visualCharacter.StopVisualDecoration();
        if (_randomActionTimer != null)
        {
            _randomActionTimer.Stop();
        }
    }

    /// <summary>
    /// Picks the death effect for the current cell's tile state, using the grass effect for any
    /// other state. The effect is activated at the character's position under the cell's transform.
    /// </summary>
    private void TriggerDeathEffect()
    {
        PoolableObject effect = null;
        if (_currentCell.VisualController.TileState == EnvironmentController.EnvironmentState.Desert)
        {
            effect = PoolManager.Instance.GetItem(PoolableObjectType.CharacterDesertDeathEffect);
        }
        else if (_currentCell.VisualController.TileState == EnvironmentController.EnvironmentState.Snow)
        {
            effect = PoolManager.Instance.GetItem(PoolableObjectType.CharacterSnowDeathEffect);
        }
        else if (_currentCell.VisualController.TileState == EnvironmentController.EnvironmentState.Lava)
        {
            effect = PoolManager.Instance.GetItem(PoolableObjectType.CharacterLavaDeathEffect);
        }
        else
        {
            effect = PoolManager.Instance.GetItem(PoolableObjectType.CharacterGrassDeathEffect);
        }
        effect.ActivateElement(transform.position, _currentCell.transform);
    }

    /// <summary>
    /// Reverses Die in this component and in the saved alive data, then restarts the random action
    /// timer if the character qualifies.
    /// </summary>
    public void Revive()
    {
        _animator.SetTrigger(RESET_TRIGGER);
        _visualCharacter.Revive();
        _characterDead = false;
        GameData.currentGameData.GetCurrentCharacterAliveData().ReviveCharacter();
        ValidateRandomActionState();
    }

    #region start+reset
    /// <summary>
    /// Compares CharacterType enum values across the selected squad. Because the comparison uses
    /// &gt;=, ties go to the later member: types A, B, B with B higher select index 2. The chosen
    /// id is passed as an override, so nothing is dequeued.
    /// </summary>
    public void ChangeToRarestCharacterInSquad()
    {
        List<string> currentSquad = GameData.currentGameData.GetSelectedSquadList();
        Characters.CharacterType highestRarity = Characters.CharacterType.Base;
        int rarestMemberSquadIndex = -1;

        for(int i = 0;i < currentSquad.Count ;i++)
        {
            Characters.CharacterData characterData = CharactersDataSet.Instance.GetCharacter(currentSquad[i]);
            if (characterData.characterType >= highestRarity)
            {
                highestRarity = characterData.characterType;
                rarestMemberSquadIndex = i;
            }
        }

        RefreshSelectedCharacter(true, currentSquad[rarestMemberSquadIndex]);
    }

    /// <summary>
    /// Clears the close-one cooldown and forced squad, then reloads the squad so
    /// RefreshSelectedCharacter dequeues its first member. Only after that does it give the shield.
    /// </summary>
    public void StartGame()
    {
        _closeOneCoolDownActive = false;
        _forcingSquad = false;
        LoadSelectedSquad();
        RefreshSelectedCharacter(true);
        _gear.ActivateShield();
        // StopAllCoroutines also cancels any pending invulnerability, squad restore or transition
        // routine, so their flags are cleared here. The explosion idle timer is then
        // started again.
        StopAllCoroutines();
        _invulnerable = false;
        _onTransition = false;
        GameManager.Instance.GamePausedByPowerUp = false;
        StartCoroutine(ExplosionTimer());
        // Integer Random.Range excludes the maximum, so the idle index is 0 or 1.
        _animator.SetInteger(IDLE_SELECTION, Random.Range(0, numberOfIdles));
        _visualCharacter.StartVisualDecoration();
    }

    /// <summary>
    /// Pauses the game by power-up while the intro trigger plays. WaitForIntroFinishes unpauses it
    /// one second later.
    /// </summary>
    public void PlayIntroAnimation()
    {
        _animator.SetTrigger(INTRO_TRIGGER);
        GameManager.Instance.GamePausedByPowerUp = true;
        StartCoroutine(WaitForIntroFinishes());
    }

    private IEnumerator WaitForIntroFinishes()
    {
        yield return new WaitForSeconds(1f);
        GameManager.Instance.GamePausedByPowerUp = false;
    }

    /// <summary>
    /// Resets the visual, both animators, the dead flag and the gear before the base class resets.
    /// </summary>
    public override void ResetGameElement()
    {
        _visualCharacter.ResetCharacter();
        _animator.SetTrigger(RESET_TRIGGER);
        _visualParentAnimator.SetTrigger(RESET_PARENT_TRIGGER);
        _characterDead = false;
        _gear.ResetGear();
        base.ResetGameElement();
    }
    #endregion

    #region close call!

    /// <summary>
    /// The count is formatted into the localized SINGED string and shown in orange. A per-character
    /// singed effect is parented to the current cell; otherwise the default close-one effect plays,
    /// unparented, at the visual's position.
    /// </summary>
    public void ShowSinged(int pNumberSinges)
    {
        _visualCharacter.SetSingedFace();
        TextPopUp closeOne = (TextPopUp)PoolManager.Instance.GetItem(PoolableObjectType.TextPopUp);
        closeOne.ActivateElement();
        closeOne.SetText(ColorText(string.Format(LocalizationManager.Instance.GetTranslation("SINGED"), pNumberSinges), "orange"));
        closeOne.transform.position = _visualCharacter.transform.position + new Vector3(0, 2, 0);
        
        AudioManager.Instance.PlayAudio(GameData.currentGameData.SelectedCharacter.GetSignedSound());

        if (GameData.currentGameData.SelectedCharacter.singedEffect != PoolableObjectType.None)
        {
            PoolableObject singedEffect = PoolManager.Instance.GetItem(GameData.currentGameData.SelectedCharacter.singedEffect);
            singedEffect.ActivateElement();
            singedEffect.transform.position = _currentCell.transform.position;
            singedEffect.transform.SetParent(_currentCell.transform);
        }
        else
        {
            PoolableObject singedEffect = PoolManager.Instance.GetItem(PoolableObjectType.CloseOneEffect);
            singedEffect.ActivateElement();
            singedEffect.transform.position = _visualCharacter.transform.position;
        }
    }
    #endregion
    #region textUtils

    private string GetColouredLocalizedText(string pLocalizationKey, string pColorString)
    {
        return ColorText(LocalizationManager.Instance.GetTranslation(pLocalizationKey), pColorString);
    }

    /// <summary>
    /// Wraps text in a rich-text color tag, for example ColorText("Hi", "cyan") gives
    /// &lt;color=cyan&gt;Hi&lt;/color&gt;.
    /// </summary>
    private string ColorText(string pOriginalString, string pColorString)
    {
        string text = "<color={0}>{1}</color>";
        return string.Format(text, pColorString, pOriginalString);
    }

    #endregion
    // player moviment
    private bool IsLongDash(Vector3 pInitPosition, Vector3 pEndPosition)
    {
        // Cells 12 units apart set LONG_DASH_BOOL; cells 9.5 units apart clear it.
        return Mathf.Abs(Vector3.Distance(pInitPosition, pEndPosition)) >= LONG_DASH_THRESHOLD;
    }

    public bool PlayTeleportSound { get { return _playTeleportSound; } set { _playTeleportSound = value; } }

    /// <summary>
    /// Returns false and changes nothing while boosting or in transition, unless pForce is set.
    /// Otherwise it leaves the old cell and animates the move from its direction. It then
    /// broadcasts the new column, moves the trail, occupies and reparents to the new cell, and
    /// spawns markers. Last come the Cubezilla stomp, the risky move check and singed scoring.
    /// narrativeElements false suppresses teleport effects and the stomp sound.
    /// </summary>
    public bool Relocate(HitAreaScript pHitPosition, bool pForce = false, bool narrativeElements = true, bool pForceLocalPosition = true)
    {
        bool playTeleportAudio = false;
        // Every teleport effect below requires this flag. It is always set when PlayTeleportSound
        // is true; otherwise it is set when the roll of 0 to 99 lands on 0 to 39.
        if (GameManager.Instance.Character.PlayTeleportSound)
        {
            playTeleportAudio = true;
        }
        else
        {
            int random = Random.Range(0, 100);
            if (random < 40)
            {
                playTeleportAudio = true;
            }
        }

        // && binds tighter than ||, so this reads as (not boosting and not in transition) or
        // forced.
        if (!_onBoostMode && !_onTransition || pForce)
        {
            if (_currentCell != null)
            {
                if (GameData.currentGameData.SelectedCharacter.preTeleportEffect != PoolableObjectType.None
                    && playTeleportAudio)
                {
                    PoolableObject teleportEffect = PoolManager.Instance.GetItem(GameData.currentGameData.SelectedCharacter.preTeleportEffect);
                    if (teleportEffect != null && narrativeElements)
                    {
                        if (_onCubezillaMode)
                        {
                            // In Cubezilla mode the pre-teleport effect is activated at double its
                            // current local scale.
                            teleportEffect.ActivateElement(_currentCell.transform.position, teleportEffect.transform.localScale * 2);
                        }
                        else
                        {
                            teleportEffect.transform.position = _currentCell.transform.position;
                            teleportEffect.ActivateElement();
                        }
                        teleportEffect.transform.SetParent(_currentCell.transform);

                        // HitArea still returns the old cell here, so the effect is registered
                        // with the cell being left.
                        HitArea.SetTeleportEffect(teleportEffect);
                    }
                }
                // Frees the old cell before _currentCell is replaced further down.
                _currentCell.RemoveCharacter();
            }

            //Calculate if there's a difference between possitions if there's no cell just threat it as a new position
            if (_currentCell != null)
            {
                // Each offset is -1, 0 or 1, taken from world x and z. Moving to a cell with a
                // larger x and equal z gives (1, 0).
                int horizontalOffset = GetHorizontalOffset(_currentCell, pHitPosition);
                int verticalOffset = GetVerticalOffset(_currentCell, pHitPosition);

                // Boost and forced moves skip the move animation. Move only fires from an
                // idle-tagged state, so a move during another animation updates the axes without
                // restarting it.
                if (_animator != null && (!_onBoostMode && !pForce))
                {
                    _animator.SetInteger(X_AXIS, horizontalOffset);
                    _animator.SetInteger(Y_AXIS, verticalOffset);
                    if (IsLongDash(_currentCell.transform.position, pHitPosition.transform.position))
                    {
                        _animator.SetBool(LONG_DASH_BOOL, true);
                    }else
                    {
                        _animator.SetBool(LONG_DASH_BOOL, false);
                    }

                    if (horizontalOffset != 0 || verticalOffset != 0)
                    {
                        if (_animator.GetCurrentAnimatorStateInfo(0).IsTag("idle"))
                        {
                            _animator.SetTrigger(MOVE_TRIGGER);
                        }
                    }
                }
            }
            // Sent for every accepted move, including the first placement.
            Messenger.Broadcast<int>(DodgeEventType.PlayerChangedPosition, pHitPosition.GetSortingOrderColumn());

            // The trail is reparented to the new cell's origin and told to follow from the old
            // cell's position. On the first placement it is only reparented.
            if (_trailEffect != null)
            {
                _trailEffect.transform.SetParent(pHitPosition.transform, true);
                _trailEffect.transform.localPosition = Vector3.zero;
                if (_currentCell != null)
                {
                    _trailEffect.StartFollowing(_currentCell.transform.position, Vector3.zero);
                    if (_onCubezillaMode)
                    {
                        // In giant mode the trail scale is doubled from its base scale.
                        _trailEffect.ResetScale();
                        _trailEffect.transform.localScale = _trailEffect.transform.localScale * 2;
                    }
                    else
                    {
                        _trailEffect.ResetScale();
                    }
                }
            }
            // From this point _currentCell is the destination.
            _currentCell = pHitPosition;
            _currentCell.HasCharacter = true;

            if (GameData.currentGameData.SelectedCharacter.desaturatesFloor)
            {
                _currentCell.TurnGrayScale(true);
            }

            // worldPositionStays false together with a zero local position snaps the character to
            // the new cell's origin.
            transform.SetParent(pHitPosition.transform, false);
            transform.localPosition = Vector3.zero;
            if (pForceLocalPosition)
            {
                _visualCharacter.transform.localPosition = Vector3.zero;
            }
            PoolableObject teleportMarker = null;

            // Cubezilla moves always shake the camera and, with narrative elements, play the stomp
            // sound. The default teleport effect is swapped for the big stomp effect.
            if (_onCubezillaMode)
            {
                CameraController.Instance.Shake(CameraController.ShakeType.ShakeMedium);
                //Create big stump fx and sound
                if (narrativeElements)
                {
                    if (playTeleportAudio)
                    {
                        if (GameData.currentGameData.SelectedCharacter.teleportEffect == PoolableObjectType.TeleportVFX)
                        {
                            teleportMarker = PoolManager.Instance.GetItem(PoolableObjectType.BigStumpEffect);
                        }
                        else
                        {
                            teleportMarker = PoolManager.Instance.GetItem(GameData.currentGameData.SelectedCharacter.teleportEffect);
                        }
                    }
                    AudioManager.Instance.PlayAudio(AudioTracks.Stump);
                }
            }
            else
            {
                if (narrativeElements && playTeleportAudio)
                {
                    teleportMarker = PoolManager.Instance.GetItem(GameData.currentGameData.SelectedCharacter.teleportEffect);
                }
            }

            // Teleported is broadcast for every accepted move, even when no marker spawns.
            Messenger.Broadcast(DodgeEventType.Teleported);
            if (teleportMarker != null && narrativeElements && playTeleportAudio)
            {
                if (_onCubezillaMode)
                {
                    teleportMarker.ActivateElement(_currentCell.transform.position, teleportMarker.transform.localScale * 2);
                }
                else
                {
                    teleportMarker.transform.position = _currentCell.transform.position;
                    teleportMarker.ActivateElement();
                }

                teleportMarker.transform.SetParent(_currentCell.transform);
            }
            if (_onCubezillaMode)
            {
                // Checks the giant stomp at the new position once the character has moved.
                GameManager.Instance.CheckGiantStump(this.transform.position);
            }

            // Risky move scoring is skipped when the game manager reports the character dead.
            if (GameManager.Instance.CheckRiskyMove(_currentCell) && !GameManager.Instance.CharacterDead)
            {
                ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.RiskyMove);
                ShowRiskyMove();
            }
            // Each move flushes pending singed directions at once instead of waiting for the
            // countdown.
            SingedCheckAndReset();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares world x only; an equal x returns 0.
    /// </summary>
    private int GetHorizontalOffset(HitAreaScript pCurrentPosition, HitAreaScript pNewPosition)
    {
        if (pNewPosition.transform.position.x > pCurrentPosition.transform.position.x)
        {
            return 1;
        }
        else if (pNewPosition.transform.position.x < pCurrentPosition.transform.position.x)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Uses world z, so vertical on the grid means depth in world space.
    /// </summary>
    private int GetVerticalOffset(HitAreaScript pCurrentPosition, HitAreaScript pNewPosition)
    {
        if (pNewPosition.transform.position.z > pCurrentPosition.transform.position.z)
        {
            return 1;
        }
        else if (pNewPosition.transform.position.z < pCurrentPosition.transform.position.z)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Check what the character is on standby
    /// </summary>
    public void RefreshSelectedCharacter(bool pInitialCharacter, string pCharacterIdOverride ="")
    {
        // Outside Endless mode, or with a forced squad, the next id comes from the queue unless an
        // override is given; otherwise the already selected id is kept. The old visual is then
        // destroyed and the character's prefab is instantiated under _visualCharacterParent. Its
        // animator is found and per-character effects are rebuilt. pInitialCharacter chooses the
        // spin trigger over the intro.
        if (GameData.currentGameData != null)
        {
            if (GameManager.currentGameMode != GameMode.Endless || _forcingSquad)
            {
                if (pCharacterIdOverride == string.Empty)
                {
                    // Queue.Dequeue throws InvalidOperationException on an empty queue, which is
                    // why OnBombHit checks Count before a swap.
                    GameData.currentGameData.SelectedCharacterId = _selectedSquad.Dequeue();
                }
                else
                {
                    GameData.currentGameData.SelectedCharacterId = pCharacterIdOverride;
                }
            }
            _currentCharacterId = GameData.currentGameData.SelectedCharacterId;
            Characters.CharacterData characterData = GameData.currentGameData.SelectedCharacter;
            PowerupSpawnLogic.Instance.AssignValues = true;
            if (!characterData.actionOnCoinCollectionEnable)
            {
                GameManager.Instance.IngameUIManager.DisableCoinProgress();
            }
            UniqueEffectsManager.ON_POWER = false;
            if (characterData != null)
            {
                // DestroyImmediate removes the old visual within this frame rather than at the end
                // of it.
                DestroyImmediate(_visualCharacter.gameObject);
                GameObject obj = GeneralFunctions.InstantiateFromResources(characterData.GetIngamePrefabReference());
                obj.transform.SetParent(_visualCharacterParent);
                obj.transform.localPosition = _initialVisualCharacterPostiion;
                obj.transform.localScale = _initialVisualCharacterScale;
                _visualCharacter = obj.GetComponent<Characters.VisualCharacter>();
                _visualCharacter.transform.localPosition = Vector3.zero;
                _animator = obj.GetComponentInChildren<Animator>();
                if (pInitialCharacter)
                {
                    _animator.SetTrigger(SPIN_TRIGGER);
                }
                else
                {
                    _animator.SetTrigger(INTRO_TRIGGER);
                }
                _visualCharacter.Initialize(characterData);

                UpdateCharacterEffects();
            }

        }
        else
        {
            // Without game data, audio pitch is reset and the menu scene is loaded.
            AudioManager.Instance.SetAudioPitchState(false);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menus");
        }
    }

    #region effects

    /// <summary>
    /// The old trail stops following and the old idle effect returns to the pool before new ones
    /// are taken for the selected character. The method then restarts the random action timer and
    /// applies the character's audio pitch, ambient light and screen filter. Characters that do not
    /// change the ambient light get the scene default back.
    /// </summary>
    private void UpdateCharacterEffects()
    {
        if (_trailEffect != null)
        {
            _trailEffect.StopFollowing();
            _trailEffect = null;
        }

        if (GameData.currentGameData.SelectedCharacter.trailEffect != PoolableObjectType.None)
        {
            PoolableObject obj = PoolManager.Instance.GetItem(GameData.currentGameData.SelectedCharacter.trailEffect);
            if (obj != null)
            {
                _trailEffect = (FollowPoolableObject)obj;
            }
        }

        if (_idleEffect != null)
        {
            _idleEffect.ReturnToPool();
            _idleEffect = null;
        }

        if (GameData.currentGameData.SelectedCharacter.idleEffect != PoolableObjectType.None)
        {
            _idleEffect = PoolManager.Instance.GetItem(GameData.currentGameData.SelectedCharacter.idleEffect);
            _idleEffect.ActivateElement();
            if (_idleEffect != null)
            {
                _idleEffect.transform.SetParent(this.transform);
                _idleEffect.transform.localPosition = Vector3.zero;
            }
        }

        ValidateRandomActionState();
        AudioManager.Instance.SetAudioPitchState(GameData.currentGameData.SelectedCharacter.alterAudioPitch);

        if (GameData.currentGameData.SelectedCharacter.changeAmbientLight)
        {
            RenderSettings.ambientLight = GameData.currentGameData.SelectedCharacter.ambientLightColor;
        }
        else
        {
            RenderSettings.ambientLight = sceneDefaultLightColor;
        }

        ScreenEffectManager.Instance.ActivateScreenFilterEffect(GameData.currentGameData.SelectedCharacter.screenFilter);
    }

    /// <summary>
    /// Qualifies only in Endless mode for characters with randomAction and a range where min and
    /// max are positive and min is less than max. With 4 and 9, the timer runs for a random float
    /// between them. When the character does not qualify it returns false and leaves any existing
    /// timer as it is.
    /// </summary>
    public bool ValidateRandomActionState()
    {
        if (GameManager.currentGameMode == GameMode.Endless
            && GameData.currentGameData.SelectedCharacter.randomAction
            && GameData.currentGameData.SelectedCharacter.minActionTime > 0
            && GameData.currentGameData.SelectedCharacter.maxActionTime > 0
            && GameData.currentGameData.SelectedCharacter.minActionTime < GameData.currentGameData.SelectedCharacter.maxActionTime)
        {
            if(_randomActionTimer == null)
            {
                _randomActionTimer = this.gameObject.AddComponent<Timer>();
            }
            _randomActionTimer.StartTiming(Random.Range(GameData.currentGameData.SelectedCharacter.minActionTime,
                                                        GameData.currentGameData.SelectedCharacter.maxActionTime), true,
               new Timer.TimerFinishDelegate(OnActionTimerCompleted));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Outside boss battles, it shows the character's random action banner if the character is
    /// alive. During a boss battle it restarts the timer for another random wait instead.
    /// </summary>
    private bool OnActionTimerCompleted()
    {
        if (!GameManager.Instance.BossBattleInProgress)
        {
            if (!_characterDead && GameData.currentGameData.SelectedCharacter.randomAction)
            {
                UniqueEffectsManager.Instance.ShowBanner(GameData.currentGameData.SelectedCharacter.randomActionBannerType, null);
            }
        }
        else
        {
            ValidateRandomActionState();
        }
        return true;
    }

    /// <summary>
    /// Turns both effects off, then back on for whichever countdown is active, so one call after
    /// any change brings them in line.
    /// </summary>
    public void UpdatePowerupEffect()
    {
        _coinEffect.SetActive(false);
        _freezeEffect.SetActive(false);

        if (CoinCountdownLogic.Instance.CoinsActive)
        {
            _coinEffect.SetActive(true);
        }

        if (FreezeCountdownLogic.Instance.FreezeActive)
        {
            _freezeEffect.SetActive(true);
        }
    }
    #endregion
    #region Boost

    /// <summary>
    /// Clears any pending ResetToIdle trigger before starting the boost animation. Update calls the
    /// stored callback once the animator reaches BoostIdle.
    /// </summary>
    public void EnterBoostMode(System.Action pAnticipationReady)
    {
        _animator.ResetTrigger(RESET_SMOOTH);
        _onBoostAnticipationReady = pAnticipationReady;
        _onBoostMode = true;
        _animator.SetTrigger(BOOST_MODE_TRIGGER);
        _visualCharacter.MoveUpwardsForBoost();
    }

    /// <summary>
    /// After 1 second the parent Exit trigger fires, and the final 0.8 second wait lets a caller
    /// yielding on this routine resume after the exit. _onTransition stays set; EnterRoutine clears
    /// it at its end.
    /// </summary>
    public IEnumerator ExitRoutine()
    {
        _onTransition = true;

        _animator.SetTrigger(LEVEL_TRANSITION_TRIGGER);
        yield return new WaitForSeconds(1f);

        _visualParentAnimator.SetTrigger(EXIT_TRIGGER);
        yield return new WaitForSeconds(0.8f);
    }

    /// <summary>
    /// Waits until the parent animator's current state carries the Enter tag, so that controller
    /// needs a state tagged Enter. It then stomps, shakes the camera and spawns the big stomp
    /// effect, and clears the transition flag 0.4 seconds later.
    /// </summary>
    public IEnumerator EnterRoutine()
    {
        _animator.SetTrigger(LEVEL_TRANSITION_TRIGGER);
        yield return new WaitForSeconds(0.5f);

        _visualParentAnimator.SetTrigger(ENTER_TRIGGER);
        while (!_visualParentAnimator.GetCurrentAnimatorStateInfo(0).IsTag(ENTER_TRIGGER))
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }
        GameManager.Instance.CheckGiantStump(this.transform.position);
        AudioManager.Instance.PlayAudio(AudioTracks.Stump);
        CameraController.Instance.Shake(CameraController.ShakeType.ShakeMedium);
        PoolableObject teleportEffect = PoolManager.Instance.GetItem(PoolableObjectType.BigStumpEffect);
        teleportEffect.ActivateElement();
        teleportEffect.transform.position = this.transform.position;
        _animator.SetTrigger(RESET_SMOOTH);
        yield return new WaitForSeconds(0.4f);

        _onTransition = false;
    }

    /// <summary>
    /// pAnimated picks the Exit trigger over Out on the parent animator.
    /// </summary>
    public void ExitCharacter(bool pAnimated = false)
    {
        if (pAnimated)
        {
            _visualParentAnimator.SetTrigger(EXIT_TRIGGER);
        }
        else
        {
            _visualParentAnimator.SetTrigger(OUT_TRIGGER);
        }
    }
    /// <summary>
    /// pAnimated picks the Enter trigger over In on the parent animator.
    /// </summary>
    public void EnterCharacter(bool pAnimated = false)
    {
        if (pAnimated)
        {
            _visualParentAnimator.SetTrigger(ENTER_TRIGGER);
        }
        else
        {
            _visualParentAnimator.SetTrigger(IN_TRIGGER);
        }
    }

    private void Update()
    {
        if (_closeOneCoolDownActive)
        {
            if (Time.time > _timeToFinishCloseOneCoolDown)
            {
                _closeOneCoolDownActive = false;
            }
        }

        // Polls until the boost animation reaches BoostIdle. AnticipationReady nulls the callback,
        // so this block runs once per boost. Setting the elapsed time to the delay makes the first
        // trail spawn on the next frame.
        if (_onBoostMode && _onBoostAnticipationReady != null)
        {
            if (_animator.GetCurrentAnimatorStateInfo(0).IsTag("BoostIdle"))
            {
                AnticipationReady();
                _startGeneratingTrail = true;
                _currentTrailGenerationTime = BOOST_PARTCILE_GENERATION_DELAY;
            }
        }

        if (_startGeneratingTrail)
        {
            if (_trailEffect != null)
            {
                if (GameData.currentGameData.SelectedCharacter.trailEffect != PoolableObjectType.None)
                {
                    // With the 0.2 second delay at 60 frames per second, about 12 frames pass
                    // between spawns before the counter restarts at 0.
                    if (_currentTrailGenerationTime >= BOOST_PARTCILE_GENERATION_DELAY)
                    {
                        PoolableObject obj = PoolManager.Instance.GetItem(GameData.currentGameData.SelectedCharacter.trailEffect);
                        if (obj != null)
                        {
                            _trailEffect = (FollowPoolableObject)obj;
                            // Each spawned trail runs from 1 unit behind to 30 units ahead of the
                            // character animator along z. It is detached from any parent so it
                            // stays in the world.
                            _trailEffect.StartFollowing(_visualCharacter.CharacterAnimator.transform.position + Vector3.back * 1, _visualCharacter.CharacterAnimator.transform.position + Vector3.forward * 30, 50f);
                            _trailEffect.transform.SetParent(null);
                        }
                        Debug.Log(_trailEffect.gameObject.name, _trailEffect.gameObject);

                        _currentTrailGenerationTime = 0f;
                    }
                    else
                    {
                        _currentTrailGenerationTime += Time.deltaTime;
                    }
                }
            }
        }

        // The singed countdown only advances while neither the game nor a banner is paused. After
        // 0.5 unpaused seconds, SingedCheckAndReset scores what was collected.
        if(!GameManager.Instance.GamePaused && !GameManager.Instance.GamePausedByBanner)
        {
            if (_countdownSinged)
            {
                _countdownSingedTime -= Time.deltaTime;
                if (_countdownSingedTime < 0)
                {
                    _countdownSingedTime = 0;
                    _countdownSinged = false;
                    SingedCheckAndReset();
                }
            }
        }

        // The random action timer follows the score manager's indefinite pause state every frame.
        if(_randomActionTimer != null && _randomActionTimer.IsTiming)
        {
            if (ScoreManager.Instance.IsPausedIndefinitely)
            {
                _randomActionTimer.Pause();
            }
            else
            {
                _randomActionTimer.Resume();
            }
        }
    }

    /// <summary>
    /// Detaches the character from its cell, so boost movement happens in world space, then runs
    /// the anticipation callback once.
    /// </summary>
    private void AnticipationReady()
    {
        transform.parent = null;
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        if (_onBoostAnticipationReady != null)
        {
            _onBoostAnticipationReady();
            _onBoostAnticipationReady = null;
        }
    }

    /// <summary>
    /// Stops trail spawning and clears the boost flag, so Relocate accepts moves again.
    /// OnAnimationComplete is called one second later.
    /// </summary>
    public void ExitBoostMode(System.Action OnAnimationComplete)
    {
        _startGeneratingTrail = false;
        _onBoostMode = false;
        _animator.SetTrigger(RESET_SMOOTH);
        _visualCharacter.MoveDownwardsForBoost();
        StartCoroutine(EndAnimatioComplete(OnAnimationComplete));
    }

    private IEnumerator EndAnimatioComplete(System.Action OnAnimationComplete)
    {
        yield return new WaitForSeconds(1f);
        OnAnimationComplete();
    }
    #endregion
    #region Cubezilla

    /// <summary>
    /// Only starts if Cubezilla mode is not already active; otherwise the callback runs at once.
    /// The shield is hidden, and the transition flag blocks moves during the 1.3 second growth.
    /// </summary>
    public void EnterCubezillaMode(System.Action OnTransformationOver)
    {
        if (!_onCubezillaMode)
        {
            _gear.SetCurrentShieldVisibility(false);
            _onTransition = true;
            _onCubezillaMode = true;
            _animator.SetTrigger(CUBEZILLA_TRIGGER);
            _animator.SetBool(CUBEZILLA_TOGGLE, true);
            StartCoroutine(StartCubezillaCoroutine(OnTransformationOver));
        }
        else
        {
            OnTransformationOver();
        }
    }

    /// <summary>
    /// The camera shakes throughout. After 0.3 seconds the stretch and GetBig triggers fire, and
    /// after one more second the animator slows to 0.7 speed. The callback and the transition clear
    /// follow.
    /// </summary>
    private IEnumerator StartCubezillaCoroutine(System.Action OnTransformationOver)
    {
        CameraController.Instance.EnterShakeMode();
        yield return new WaitForSeconds(0.3f);

        _animator.SetTrigger(STRETCH_TRIGGER);
        _visualParentAnimator.SetTrigger(BIG_TRIGGER);

        yield return new WaitForSeconds(1f);

        _animator.SetTrigger(RESET_SMOOTH);
        _animator.speed = 0.7f;
        CameraController.Instance.ExitShakeMode();
        OnTransformationOver();
        OnCubezillaTransformationOver();
    }

    public void OnCubezillaTransformationOver()
    {
        _onTransition = false;
    }

    /// <summary>
    /// Clears Cubezilla at once, so OnBombHit and CanStumpBombs stop treating the character as
    /// giant during the 1.3 second shrink. Meanwhile _onTransition blocks moves until the routine
    /// restores speed 1, shows the shield and calls back.
    /// </summary>
    public void EndCubezillaMode(System.Action OnTransformationOver)
    {
        _onCubezillaMode = false;
        _onTransition = true;
        StartCoroutine(CompleteCubezillaRoutine(OnTransformationOver));
    }

    private IEnumerator CompleteCubezillaRoutine(System.Action OnTransformationOver)
    {
        _animator.SetBool(CUBEZILLA_TOGGLE, false);
        _animator.SetTrigger(CUBEZILLA_TRIGGER);
        yield return new WaitForSeconds(0.3f);

        _visualParentAnimator.SetTrigger(SMALL_TRIGGER);

        yield return new WaitForSeconds(1f);

        _animator.speed = 1f;
        _animator.SetTrigger(RESET_SMOOTH);
        _onTransition = false;

        _gear.SetCurrentShieldVisibility(true);
        OnTransformationOver();
    }
    #endregion

    #region singed
    /// <summary>
    /// Indexed by the HitAreaScript.Direction value cast to int, so that enum's values must lie
    /// within 0 to 3.
    /// </summary>
    private bool[] _singedDirections = new bool[4];
    private bool _countdownSinged = false;
    /// <summary>
    /// The first direction arriving while the character is alive opens the 0.5 second window; later
    /// ones in the window only add flags. Repeat hits from the same direction count once.
    /// </summary>
    public void SendSingedHitArea(HitAreaScript.Direction pDirection)
    {
        if (!GameManager.Instance.CharacterDead)
        {
            int numbOfSinged = GetNumberOfSingedDirections();
            if (numbOfSinged == 0)
            {
                _countdownSinged = true;
                _countdownSingedTime = SINGED_CHECKING_TIME;
            }
            _singedDirections[(int)pDirection] = true;
        }
    }

    /// <summary>
    /// Counts the set direction flags, giving 0 to 4.
    /// </summary>
    public int GetNumberOfSingedDirections()
    {
        int result = 0;
        for (int i = 0; i < _singedDirections.Length; i++)
        {
            if (_singedDirections[i])
            {
                result++;
            }
        }
        return result;
    }

    public void ResetSingedDirections()
    {
        for (int i = 0; i < _singedDirections.Length; i++)
        {
            _singedDirections[i] = false;
        }
    }

    /// <summary>
    /// Broadcasts the count even when it is zero, then clears all flags. It is called both by
    /// Relocate and by the countdown in Update.
    /// </summary>
    public void SingedCheckAndReset()
    {

        int numbOfSinged = GetNumberOfSingedDirections();
        Messenger.Broadcast<int>(DodgeEventType.SingedByExplosions, numbOfSinged);
        if (numbOfSinged > 1)
        {
            // Maps the number of singed directions onto consecutive score types starting at
            // Singed2: 2 gives Singed2, 3 the next entry, 4 the one after. Only counts
            // above 1 reach here, so the enum must keep those entries contiguous and in that
            // order.
            ScoreDataSet.ScoreType scoreType = (ScoreDataSet.ScoreType)((int)ScoreDataSet.ScoreType.Singed2 + (numbOfSinged - 2));
            ScoreManager.Instance.AddScore(scoreType);
            ShowSinged(numbOfSinged);
        }
        ResetSingedDirections();
    }

    /// <summary>
    /// Seconds left in the singed window, decremented in Update while unpaused.
    /// </summary>
    private float _countdownSingedTime;
    #endregion

    #region debuggin stuff
    /// <summary>
    /// Index of the debug animation, kept within 0 to 6.
    /// </summary>
    private int _currentDebugAnimation = 0; 
    #endregion
}
