/*
 * Runs a two-throw dice minigame that settles a four-character merge. InitializeVisualization
 * swaps to the minigame camera and charges the merge cost. It removes the source characters and
 * stores a pending merge with a random fallback result in PlayerPrefs, then Show starts the intro
 * coroutine. The player throws by swiping from a UI image or by shaking the device, and
 * DiceElement reports each landing through OnDiceLanded. The coin and gem faces pay bonuses and
 * allow another throw, while the other four faces choose a color on the first throw and a rarity
 * on the second. The last coroutine pays out, starts the merged character, clears the pending
 * record and returns to the workshop. _currentPhase and _awaitingDiceRoll decide when a throw is
 * accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Characters;
using Rays;
using Monetization;

public class MergeDiceLogic : MonoBehaviour
{
    #region CONSTANTS
    /// <summary>
    /// Phases run in declaration order. Only the two rolling phases let CanRollDice pass, and
    /// OnDiceLanded uses the phase to decide whether a character face sets the color or the rarity.
    /// </summary>
    private enum DiceMergePhase
    {
        InitialNarrative,
        ColorDiceRolling,
        ShowingColorObtained,
        RarityDiceRolling,
        ShowingRarityObtained
    }

    public enum SwipeSpeed
    {
        SlowSwipe,
        MediumSwipe,
        FastSwipe
    }
    #endregion

    /// <summary>
    /// PlayerPrefs key holding 1 from the moment the cost is charged until AwardPendingElements
    /// finishes, and 0 afterwards.
    /// </summary>
    public const string PENDING_MERGE_KEY = "Pending_Merge";
    /// <summary>
    /// PlayerPrefs key holding the id of the fallback character picked in EnablePendingMergeFlag,
    /// reset to an empty string once the merge is paid out.
    /// </summary>
    public const string PENDING_RESULT_KEY = "Pending_Result";

    /// <summary>
    /// Coins added per Up landing, and also the number of physical coins spawned for it.
    /// </summary>
    private const int BONUS_COINS = 10;
    private const int BONUS_GEMS = 2;

    /// <summary>
    /// Seconds for each DOTween move and rotation to and from the show transform.
    /// </summary>
    private const float TIME_TO_SHOW = 0.5f;

    private static MergeDiceLogic _instance;
    public static MergeDiceLogic Instance
    {
        get { return _instance; }
    }

    #region SERIALIZED_VARIABLES
    [SerializeField] private GameObject _container;

    [SerializeField] private Camera _viewCamera;

    [SerializeField] private ParticleSystem _explosionHidingParticles;

    [SerializeField] private GameObject _baseCubeGO;
    [SerializeField] private Animator _baseCubeAnimator;

    [SerializeField] private GameObject _diceGO;
    [SerializeField] private DiceElement _diceLogic;

    [SerializeField] private GameObject _colorFrameObject;
    [SerializeField] private GameObject _rarityFrameObject;

    [SerializeField] private Texture _clearWhiteDiceTexture;
    [SerializeField] private Texture _clearBlackDiceTexture;

    [SerializeField] private Texture _whiteBorderTexture;
    [SerializeField] private Texture _blackBorderTexture;

    [SerializeField] private Texture _whiteCoinTexture;
    [SerializeField] private Texture _blackCoinTexture;

    [SerializeField] private Texture _whiteGemTexture;
    [SerializeField] private Texture _blackGemTexture;

    /// <summary>
    /// Indexed by the integer value of CharacterColor, and of CharacterType after the +1 applied in
    /// InitializeVisualization, so the rarity array needs one slot beyond the highest source type.
    /// </summary>
    [SerializeField] private Texture[] _colorTextures;
    [SerializeField] private Texture[] _rarityTextures;

    [SerializeField] private Text _coinAmount;
    [SerializeField] private Text _gemAmount;

    [SerializeField] private Text _colorResult;
    [SerializeField] private Text _rarityResult;

    [SerializeField] private Button _rollDiceButton;

    [SerializeField] private Animator _cameraAnimator;
    [SerializeField] private Animator _doorAnimator;
    [SerializeField] private Animator _gateAnimator;
    [SerializeField] private Animator _platformAnimator;

    [SerializeField] private MagicCube _magicCube;

    [SerializeField] private Transform _rewardSourceTranform;
    #endregion

    #region CONSTANTS
    private const float MEDIUM_SWIPE_SPEED = 10.0f;
    private const float FAST_SWIPE_SPEED = 25.0f;

    private const string JUMP_INTRO_TRIGGER = "JumpIntro";
    #endregion

    #region SERIALIZED_VARIABLES
    /// <summary>
    /// A swipe only begins when the press raycasts onto this image; the release may happen
    /// anywhere.
    /// </summary>
    public Image _imageStartSwipe;
    #endregion

    #region PUBLIC_VARIABLES
    /// <summary>
    /// Swipe limits compared in Update: duration in seconds of Time.time, distance in screen
    /// pixels.
    /// </summary>
    public float maxSwipeTimeDuration;
    public float minSwipeDistance;
    #endregion

    #region PRIVATE_VARIABLES
    private float _startTime;
    private float _endTime;
    private Vector3 _startPos;
    private Vector3 _endPos;
    private float _swipeDistance;
    private float _swipeTime;

    /// <summary>
    /// Set by a valid press and cleared by the next release, so a release without a matching press
    /// on the image is ignored.
    /// </summary>
    private bool _startedTouch = false;
    #endregion

    [SerializeField] private Animator _swipeHintAnimator;

    /// <summary>
    /// State of the accelerometer low-pass filter: the per-frame blend factor and the smoothed
    /// acceleration.
    /// </summary>
    private float _lowPassFilterFactor;
    private Vector3 _lowPassValue;

    /// <summary>
    /// One entry per merge button. The color and rarity dice show these on faces 2 to 5, in button
    /// order.
    /// </summary>
    private CharacterColor[] _characterColors;
    private CharacterType[] _characterRarities;
    private int coinsSoFar;
    private int gemsSoFar;

    /// <summary>
    /// Camera that was main when this woke; Hide re-enables it and InitializeVisualization disables
    /// it while _viewCamera is shown.
    /// </summary>
    private Camera _originalMainCamera;

    private DiceMergePhase _currentPhase;

    /// <summary>
    /// True only while a throw is expected. It is cleared whenever a throw or a result animation is
    /// in progress.
    /// </summary>
    private bool _awaitingDiceRoll;

    private MergePanel _parent;

    private CharacterColor _resultColor;
    private CharacterType _resultRarity;

    private MergeButton[] _mergeButtons;

    private List<PoolableObject> _rewardObjects;

    /// <summary>
    /// Dice pose saved by ShowDicePrettily and restored by BackFromShowDicePrettily.
    /// </summary>
    private Vector3 _previousDicePosition;
    private Quaternion _previousDiceRotation;

    [SerializeField] private Transform _showDiceTransform;

    private DiceElement.DiceSide _lastSideLanded;

    private float _accelerometerUpdateInterval = 1.0f / 60.0f;
    private float _lowPassKernelWidthInSeconds = 1.0f;

    /// <summary>
    /// Starts as a magnitude of 2 and is squared once in ShakeInitialization to 4, to compare
    /// against sqrMagnitude. A second initialization would square it again to 16.
    /// </summary>
    private float _shakeDetectionThreshold = 2.0f;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // Read before any camera here is switched, so Hide can later restore the scene's own
        // camera.
        _originalMainCamera = Camera.main;

        _rewardObjects = new List<PoolableObject>();

        _container.SetActive(false);
        _viewCamera.enabled = false;

        // Sized for exactly four merge buttons. InitializeVisualization writes one entry per
        // button, and the texture builders always read indices 0 to 3.
        _characterColors = new CharacterColor[4];
        _characterRarities = new CharacterType[4];
    }

    private void Start()
    {
        // Shake filter state must be seeded before Update can reach ShakeCheck, and the landed
        // callback must exist before any throw can finish.
        ShakeInitialization();

        DisableToStart();
        ConfigureDiceCallback();
    }

    /// <summary>
    /// Reached from swipes, shakes and any outside caller. It re-checks CanRollDice, so throws
    /// outside a rolling phase, or while one is pending, do nothing. The button and hint stay off
    /// until OnDiceLanded or a result sequence re-enables them.
    /// </summary>
    public void ThrowDice()
    {
        Debug.Log("ThrowDice!");

        if (CanRollDice())
        {
            _diceLogic.ThrowDiceLogic();
            _rollDiceButton.interactable = false;

            _swipeHintAnimator.SetTrigger("Reset");
            _swipeHintAnimator.SetBool("AnimationPlaying", false);
        }
    }

    private void ConfigureDiceCallback()
    {
        // Assignment replaces any earlier callback, so this script is the only listener for
        // landings.
        _diceLogic.LandedCallback = OnDiceLanded;
    }

    private void DisableToStart()
    {
        _diceGO.SetActive(false);

        _baseCubeGO.SetActive(false);

        _rollDiceButton.interactable = false;

        _swipeHintAnimator.SetTrigger("Reset");
        _swipeHintAnimator.SetBool("AnimationPlaying", false);

        _magicCube.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops autorotation into either portrait orientation while the minigame runs;
    /// UnlockOrientation, called from Hide, turns it back on.
    /// </summary>
    private void LockOrientation()
    {
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }

    private void UnlockOrientation()
    {
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
    }

    /// <summary>
    /// Order matters here. _mergeButtons and both arrays must be filled before
    /// EnablePendingMergeFlag reads them, and the cost is charged before any throw.
    /// </summary>
    public void InitializeVisualization(MergePanel pMergePanel, MergeButton[] pButtonArray, CharacterData pCharacter, int mergeCost)
    {
        _viewCamera.enabled = true;
        _originalMainCamera.enabled = false;

        LockOrientation();

        _mergeButtons = pButtonArray;

        for (int i = 0; i < pButtonArray.Length; i++)
        {
            _characterColors[i] = pButtonArray[i].Data.colorType;
            // Each offered rarity is the enum value after the source's own type; for example, a
            // source type of 1 is offered as 2.
            _characterRarities[i] = pButtonArray[i].Data.characterType + 1;
        }

        InventoryController.Instance.UpdateInventory(-mergeCost, InventoryController.Instance.GetSkuReference(SkuItemType.Merge).costType, "Merge cost", "Merge", false);
        AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Merge", AnalyticsManager.ExpenseType.GRIND, "Coins", mergeCost, AnalyticsManager.ExpenseType.OTHER, "Merge", "Merge", 1, "MergeDiceGame");
        // Recorded right after charging, so if the session stops before AwardPendingElements the
        // pending key remains 1 with a fallback result id.
        EnablePendingMergeFlag();

        DisableToStart();

        _parent = pMergePanel;

        _cameraAnimator.SetTrigger("Reset");
        _cameraAnimator.SetBool("IsDown", true);
        _doorAnimator.SetTrigger("Reset");

        // Bonus totals restart at zero each session, then the labels are refreshed to show it.
        coinsSoFar = 0;
        gemsSoFar = 0;

        CleanFrameResults();

        UpdateCoinQuantity();
        UpdateGemQuantity();

        Show();
    }

    private void CleanFrameResults()
    {
        // Writes to sharedMaterial, so every renderer using these materials shows the blank face,
        // not just these frames.
        _colorFrameObject.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", _clearWhiteDiceTexture);
        _rarityFrameObject.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", _clearBlackDiceTexture);
    }

    private void EnablePendingMergeFlag()
    {
        // Picks rarity and color independently at random from the four sources, so the fallback
        // can combine one source's rarity with another's color.
        CharacterData defaultResult = GetPossibleResult(_characterRarities[UnityEngine.Random.Range(0, _characterRarities.Length)], _characterColors[UnityEngine.Random.Range(0, _characterColors.Length)]);

        for (int i = 0; i < _mergeButtons.Length; i++)
        {
            // The source characters are removed from saved data here, before any throw, not at
            // payout.
            GameData.currentGameData.RemoveCharacter(_mergeButtons[i].Data.id);
        }

        PlayerPrefs.SetString(PENDING_RESULT_KEY, defaultResult.id);
        PlayerPrefs.SetInt(PENDING_MERGE_KEY, 1);
    }

    private void DisablePendingMergeFlag()
    {
        PlayerPrefs.SetString(PENDING_RESULT_KEY, string.Empty);
        PlayerPrefs.SetInt(PENDING_MERGE_KEY, 0);
    }

    /// <summary>
    /// Resets animators, dice position and phase, then hands control to InitialNarrativeSequence.
    /// Throwing stays disabled until that coroutine ends.
    /// </summary>
    private void Show()
    {
        _gateAnimator.SetTrigger("Reset");
        _platformAnimator.SetTrigger("Reset");

        _diceLogic.ResetPosition();

        _container.SetActive(true);

        _awaitingDiceRoll = false;
        _rollDiceButton.interactable = false;

        _swipeHintAnimator.SetTrigger("Reset");
        _swipeHintAnimator.SetBool("AnimationPlaying", false);

        _currentPhase = DiceMergePhase.InitialNarrative;

        StartCoroutine(InitialNarrativeSequence());

        GeneralMenu.Instance.HideNavigationBar();
    }

    public void Hide()
    {
        _container.SetActive(false);
        _viewCamera.enabled = false;
        _originalMainCamera.enabled = true;

        UnlockOrientation();

        GeneralMenu.Instance.ShowNavigationBar();
    }

    /// <summary>
    /// Scripted intro: waits sum to 0.5+0.4+0.5+2+2.5+0.3+1 = 7.2 seconds before the first throw is
    /// accepted. The particle burst covers the swap from the base cube to the dice.
    /// </summary>
    private IEnumerator InitialNarrativeSequence()
    {
        yield return new WaitForSeconds(0.5f);

        DisableToStart();

        yield return new WaitForSeconds(0.4f);

        _baseCubeGO.SetActive(true);
        _baseCubeAnimator.SetTrigger(JUMP_INTRO_TRIGGER);

        yield return new WaitForSeconds(0.5f);

        _baseCubeAnimator.SetInteger("SelectedFidget", 0);
        _baseCubeAnimator.SetTrigger("FidgetVariation");

        yield return new WaitForSeconds(2);

        _baseCubeAnimator.SetInteger("SelectedFidget", 1);
        _baseCubeAnimator.SetTrigger("FidgetVariation");

        yield return new WaitForSeconds(2.5f);

        _cameraAnimator.SetBool("IsDown", false);
        _explosionHidingParticles.Play();

        AudioManager.Instance.PlayAudio(AudioTracks.GotMagicCube);

        yield return new WaitForSeconds(0.3f);

        _baseCubeGO.SetActive(false);

        // Both face sets are installed once here, with the coin and gem in slots 0 and 1 and the
        // four sources in slots 2 to 5.
        _diceLogic.ConfigureSides(GetColorDiceTextures(), GetRarityDiceTextures(), _whiteBorderTexture, _blackBorderTexture);
        _diceLogic.SetSide((int)DiceElement.DiceSide.Up, true, 0f);
        _diceGO.SetActive(true);

        // Spins the newly shown dice hard for one second, then slows it before throwing is
        // enabled.
        _diceLogic.AddTorqueForce(10000);

        yield return new WaitForSeconds(1);

        _diceLogic.ReduceAngularSpeed();

        _awaitingDiceRoll = true;
        _rollDiceButton.interactable = true;

        _swipeHintAnimator.SetTrigger("Reset");
        _swipeHintAnimator.SetBool("AnimationPlaying", true);

        // Phase changes last, so CanRollDice stays false for the whole intro.
        _currentPhase = DiceMergePhase.ColorDiceRolling;
    }

    private void ShowColorResult()
    {
        _awaitingDiceRoll = false;
        _rollDiceButton.interactable = false;

        _swipeHintAnimator.SetTrigger("Reset");
        _swipeHintAnimator.SetBool("AnimationPlaying", false);

        _currentPhase = DiceMergePhase.ShowingColorObtained;

        StartCoroutine(ColorResultSequence());
    }

    /// <summary>
    /// Kinematic mode stops physics from fighting the show tween. Throwing reopens after
    /// 1.5+1+0.3+1 = 3.8 seconds, with the phase moved to rarity last.
    /// </summary>
    private IEnumerator ColorResultSequence()
    {
        _diceLogic.Rigidbody.isKinematic = true;

        // UpdateColorResult runs as the tween's completion callback, so the color frame changes
        // only when the dice reaches the show point.
        ShowDicePrettily(UpdateColorResult);

        yield return new WaitForSeconds(1.5f);

        BackFromShowDicePrettily();

        yield return new WaitForSeconds(1);

        _diceLogic.Rigidbody.isKinematic = false;
        
        yield return new WaitForSeconds(0.3f);

        _baseCubeGO.SetActive(false);

        _diceGO.SetActive(true);
        _diceLogic.SetSide((int)DiceElement.DiceSide.Down, false, 0.3f);

        yield return new WaitForSeconds(1);

        _awaitingDiceRoll = true;
        _rollDiceButton.interactable = true;

        _swipeHintAnimator.SetTrigger("Reset");
        _swipeHintAnimator.SetBool("AnimationPlaying", true);

        _currentPhase = DiceMergePhase.RarityDiceRolling;
    }

    private void ShowRarityResult()
    {
        _awaitingDiceRoll = false;
        _rollDiceButton.interactable = false;

        _swipeHintAnimator.SetTrigger("Reset");
        _swipeHintAnimator.SetBool("AnimationPlaying", false);

        _currentPhase = DiceMergePhase.ShowingRarityObtained;

        StartCoroutine(RarityResultSequence());

    }

    /// <summary>
    /// Same show-and-return as the color step, then a reveal lasting 1.5+1+0.1+1+3+5 = 11.6 seconds
    /// in all. Payout happens before Hide, and the reward objects are returned in EndSequence after
    /// hiding.
    /// </summary>
    private IEnumerator RarityResultSequence()
    {
        _diceLogic.Rigidbody.isKinematic = true;

        ShowDicePrettily(UpdateRarityResult);

        yield return new WaitForSeconds(1.5f);

        BackFromShowDicePrettily();

        yield return new WaitForSeconds(1);

        _diceLogic.Rigidbody.isKinematic = false;
        

        _explosionHidingParticles.Play();

        AudioManager.Instance.PlayAudio(AudioTracks.GotMagicCube);

        yield return new WaitForSeconds(0.1f);

        _diceGO.SetActive(false);
        _magicCube.gameObject.SetActive(true);

        // Uses the color and rarity chosen by the two landings.
        SetCorrectMagicCube();

        _cameraAnimator.SetBool("IsDown", true);
        
        yield return new WaitForSeconds(1);

        _doorAnimator.SetTrigger("Open");
        AudioManager.Instance.PlayAudio(AudioTracks.RouletteStop);

        _gateAnimator.SetTrigger("Open");

        yield return new WaitForSeconds(3);
        
        _platformAnimator.SetTrigger("Rise");
        
        AudioManager.Instance.PlayAudio(AudioTracks.RouletteSpinning);
        
        yield return new WaitForSeconds(5);

        AwardPendingElements();

        Hide();

        EndSequence();
    }

    private void SetCorrectMagicCube()
    {
        _magicCube.UpdateCube(_resultColor, _resultRarity);
    }

    /// <summary>
    /// Returns pooled rewards, tells the parent panel with false, and opens the workshop with
    /// EnterToLatest set.
    /// </summary>
    private void EndSequence()
    {
        CleanRewardObjects();

        _parent.OnResultsPanelClosed(false);

        WorkShopMenuState.EnterToLatest = true;
        GeneralMenu.Instance.OnWorkshopButtonPressed();
    }

    private void CleanRewardObjects()
    {
        for (int i = 0; i < _rewardObjects.Count; i++)
        {
            _rewardObjects[i].ReturnToPool();
        }

        _rewardObjects.Clear();
    }

    /// <summary>
    /// Slot layout matches OnDiceLanded: slot 0 is coins, slot 1 is gems, and slots 2 to 5 hold
    /// each source's color. For example, if the third source's color value is 3, slot 4 gets
    /// _colorTextures[3].
    /// </summary>
    private Texture[] GetColorDiceTextures()
    {
        Texture[] temp = new Texture[6];

        temp[0] = _whiteCoinTexture;
        temp[1] = _whiteGemTexture;

        temp[2] = _colorTextures[(int)_characterColors[0]];
        temp[3] = _colorTextures[(int)_characterColors[1]];
        temp[4] = _colorTextures[(int)_characterColors[2]];
        temp[5] = _colorTextures[(int)_characterColors[3]];

        return temp;
    }
    /// <summary>
    /// Rarity values already carry the +1, so a source of type 0 shows _rarityTextures[1].
    /// </summary>
    private Texture[] GetRarityDiceTextures()
    {
        Texture[] temp = new Texture[6];

        temp[0] = _blackCoinTexture;
        temp[1] = _blackGemTexture;

        temp[2] = _rarityTextures[(int)_characterRarities[0]];
        temp[3] = _rarityTextures[(int)_characterRarities[1]];
        temp[4] = _rarityTextures[(int)_characterRarities[2]];
        temp[5] = _rarityTextures[(int)_characterRarities[3]];

        return temp;
    }

    /// <summary>
    /// Spawns one pooled coin every 0.25 seconds, so ten coins take 2.5 seconds. Each is offset up
    /// to 1.5 units on local x and z and kept for CleanRewardObjects.
    /// </summary>
    private IEnumerator ThrowCoins(int pNumber)
    {
        for (int i = 0; i < pNumber; i++)
        {
            PoolableObject coin = Rays.PoolManager.Instance.GetItem(PoolableObjectType.PhysicalCoin);
            coin.ActivateElement();

            coin.transform.position = _rewardSourceTranform.transform.position;

            coin.transform.localPosition += new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0, UnityEngine.Random.Range(-1.5f, 1.5f));

            _rewardObjects.Add(coin);

            yield return new WaitForSeconds(0.25f);
        }
    }

    /// <summary>
    /// Two gems at 0.25-second spacing take 0.5 seconds; spawned items are tracked for return at
    /// the end.
    /// </summary>
    private IEnumerator ThrowGems(int pNumber)
    {
        for (int i = 0; i < pNumber; i++)
        {
            PoolableObject gem = Rays.PoolManager.Instance.GetItem(PoolableObjectType.PhysicalGem);
            gem.ActivateElement();

            gem.transform.position = _rewardSourceTranform.transform.position;
            gem.transform.localPosition += new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0, UnityEngine.Random.Range(-1.5f, 1.5f));

            _rewardObjects.Add(gem);

            yield return new WaitForSeconds(0.25f);
        }
    }

    #region SWIPE_FUNCTIONS
    /// <summary>
    /// Up and Down are bonus faces. They keep the current phase and reopen throwing, so the player
    /// rolls again until a character face lands. Any other face maps to a source through value
    /// minus 2, which needs those faces to be numbered 2 to 5. For example, value 4 selects the
    /// third source. A character face landing outside a rolling phase does nothing.
    /// </summary>
    private void OnDiceLanded(DiceElement.DiceSide pSideLanded)
    {
        if (pSideLanded == DiceElement.DiceSide.Up)
        {
            _awaitingDiceRoll = true;
            _rollDiceButton.interactable = true;

            _swipeHintAnimator.SetTrigger("Reset");
            _swipeHintAnimator.SetBool("AnimationPlaying", true);

            coinsSoFar += BONUS_COINS;
            UpdateCoinQuantity();

            // The spawn coroutine may still be running while the next throw is made; the total is
            // already credited on the previous line.
            StartCoroutine(ThrowCoins(BONUS_COINS));
        }
        else if (pSideLanded == DiceElement.DiceSide.Down)
        {
            _awaitingDiceRoll = true;
            _rollDiceButton.interactable = true;

            _swipeHintAnimator.SetTrigger("Reset");
            _swipeHintAnimator.SetBool("AnimationPlaying", true);

            gemsSoFar += BONUS_GEMS;
            UpdateGemQuantity();

            StartCoroutine(ThrowGems(BONUS_GEMS));
        }
        else if (_currentPhase == DiceMergePhase.ColorDiceRolling)
        {
            int index = (int)pSideLanded - 2;
            _resultColor = _characterColors[index];

            _lastSideLanded = pSideLanded;

            ShowColorResult();
        }
        else if (_currentPhase == DiceMergePhase.RarityDiceRolling)
        {
            int index = (int)pSideLanded - 2;
            _resultRarity = _characterRarities[index];

            _lastSideLanded = pSideLanded;

            ShowRarityResult();
        }
    }

    private void UpdateCoinQuantity()
    {
        _coinAmount.text = coinsSoFar.ToString();
    }

    private void UpdateGemQuantity()
    {
        _gemAmount.text = gemsSoFar.ToString();
    }

    /// <summary>
    /// Also writes to a shared material, so every user of it changes.
    /// </summary>
    private void UpdateColorResult()
    {
        _colorFrameObject.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", _colorTextures[(int)_resultColor]);

        AudioManager.Instance.PlayAudio(AudioTracks.RouletteRarityUpgrade);
    }

    private void UpdateRarityResult()
    {
        _rarityFrameObject.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", _rarityTextures[(int)_resultRarity]);

        AudioManager.Instance.PlayAudio(AudioTracks.RouletteRarityUpgrade);
    }
    #endregion

    private bool CanRollDice()
    {
        // All three must hold: a rolling phase, a throw expected, and the dice itself ready.
        return (_currentPhase == DiceMergePhase.ColorDiceRolling || _currentPhase == DiceMergePhase.RarityDiceRolling) && _awaitingDiceRoll && _diceLogic.CanRollDice();
    }

    /// <summary>
    /// Bonuses are paid, then the merge runs and saves, and only then is the pending record
    /// cleared. An interruption before the last step leaves the merge marked pending.
    /// </summary>
    private void AwardPendingElements()
    {
        InventoryController.Instance.UpdateInventory(coinsSoFar, InventoryItemType.Coins, "Merge bonus", "Merge", false);
        InventoryController.Instance.UpdateInventory(gemsSoFar, InventoryItemType.Gems, "Merge bonus", "Merge", false);
        ExecuteMerge();

        DisablePendingMergeFlag();
    }

    private void ExecuteMerge()
    {
        // Picks a fresh character from the chosen rarity and color, independent of the fallback
        // stored at the start.
        CharacterData mergeResult = GetPossibleResult(_resultRarity, _resultColor);

        InventoryController.Instance.StartDefrostingCharacter(mergeResult.id);

        SaveLoadManager.Save(true);
    }

    private CharacterData GetPossibleResult(CharacterType pRarity, CharacterColor pColor)
    {
        CharacterData result = null;

        CharacterType charRarity = pRarity;
        CharacterColor charColor = pColor;

        result = CharactersDataSet.Instance.GetRandomCharacterToUnlock(LockFilter.All, charRarity, charColor, false);

        return result;
    }

    private bool StartedTouch()
    {
        // Mouse press is checked before touch, and either only counts when the point is over
        // _imageStartSwipe.
        bool startedTouch = Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);

        if (startedTouch)
        {
            Vector3 touchPosition = Vector3.zero;

            if (Input.GetMouseButtonDown(0))
            {
                touchPosition = Input.mousePosition;
            }
            else
            {
                touchPosition.x = Input.GetTouch(0).position.x;
                touchPosition.y = Input.GetTouch(0).position.y;
            }

            if (!TouchingStartingElement(touchPosition))
            {
                startedTouch = false;
            }
        }

        return startedTouch;
    }

    /// <summary>
    /// Returns the mouse position only on a press or release frame, otherwise the first touch, else
    /// zero; touch positions keep z at 0.
    /// </summary>
    private Vector3 TouchPosition()
    {
        Vector3 touchPosition = Vector3.zero;

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            touchPosition = Input.mousePosition;
        }
        else if (Input.touches.Length > 0)
        {
            touchPosition.x = Input.GetTouch(0).position.x;
            touchPosition.y = Input.GetTouch(0).position.y;
        }

        return touchPosition;
    }

    private bool EndedTouch()
    {
        bool endedTouch = Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended);

        return endedTouch;
    }

    private void SwipeFunc()
    {
        ThrowDice();
    }

    /// <summary>
    /// Returns true if any UI hit at the point is the start image, even when other UI lies above
    /// it. The loop stops at the first match.
    /// </summary>
    private bool TouchingStartingElement(Vector3 pTouchPosition)
    {
        // Create a pointer to represent where the mouse or finger is during a click event
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = new Vector2(pTouchPosition.x, pTouchPosition.y);
        // Create a list to store all these collisions
        List<RaycastResult> results = new List<RaycastResult>();
        // Have the event system take this info and report what was hit
        EventSystem.current.RaycastAll(ped, results);

        bool found = false;

        // If the object hit is what you want
        if (results.Count > 0)
        {
            for (int i = 0; i < results.Count && !found; i++)
            {
                if (results[i].gameObject == _imageStartSwipe.gameObject)
                {
                    found = true;
                }
            }
        }

        return found;
    }

    /// <summary>
    /// A swipe throws when released in under maxSwipeTimeDuration and farther than
    /// minSwipeDistance. For example, with limits 0.5 s and 50 px, a press at (100,200) released at
    /// (100,320) after 0.3 s is 120 px and throws. Shake input is only sampled while a throw would
    /// be accepted.
    /// </summary>
    private void Update()
    {
        if (StartedTouch())
        {
            _startTime = Time.time;
            _startPos = TouchPosition();

            _startedTouch = true;
        }
        else if (EndedTouch() && _startedTouch)
        {
            _startedTouch = false;

            _endTime = Time.time;
            _endPos = TouchPosition();

            _swipeDistance = (_endPos - _startPos).magnitude;
            _swipeTime = _endTime - _startTime;


            if (_swipeTime < maxSwipeTimeDuration && _swipeDistance > minSwipeDistance)
            {
                SwipeFunc();
            }
        }

        if (CanRollDice())
        {
            ShakeCheck();
        }
    }

    /// <summary>
    /// Saves the current pose, then tweens to the show point and a per-face rotation in
    /// TIME_TO_SHOW. The callback is attached to the move, not the rotation.
    /// </summary>
    private void ShowDicePrettily(DG.Tweening.TweenCallback pTweenCallback)
    {
        _previousDicePosition = _diceGO.transform.position;
        _previousDiceRotation = _diceGO.transform.rotation;

        _diceGO.transform.DOMove(_showDiceTransform.position, TIME_TO_SHOW).OnComplete(pTweenCallback);
        _diceGO.transform.DORotate(GetCorrectSideRotation(), TIME_TO_SHOW);
    }

    private void BackFromShowDicePrettily()
    {
        _diceGO.transform.DOMove(_previousDicePosition, TIME_TO_SHOW);
        _diceGO.transform.DORotateQuaternion(_previousDiceRotation, TIME_TO_SHOW);
    }

    /// <summary>
    /// Fixed Euler target per landed face. 630 and 810 equal 270 and 90 modulo 360. Any other value
    /// returns zero.
    /// </summary>
    private Vector3 GetCorrectSideRotation()
    {
        if (_lastSideLanded == DiceElement.DiceSide.Front)
        {
            return new Vector3(-25, 180, 0);
        }
        else if (_lastSideLanded == DiceElement.DiceSide.Back)
        {
            return new Vector3(25, 0, 0);
        }
        else if (_lastSideLanded == DiceElement.DiceSide.Up)
        {
            return new Vector3(0, 630, 65);
        }
        else if (_lastSideLanded == DiceElement.DiceSide.Down)
        {
            return new Vector3(0, 810, 115);
        }
        else if (_lastSideLanded == DiceElement.DiceSide.Left)
        {
            return new Vector3(0, 270, -25);
        }
        else if (_lastSideLanded == DiceElement.DiceSide.Right)
        {
            return new Vector3(0, 450, 25);
        }

        // Covering all cases
        return Vector3.zero;
    }

    #region DEVICE_SHAKEL
    private void ShakeInitialization()
    {
        // Blend factor is (1/60) / 1, about 0.0167. The filter is seeded with the current reading
        // so the first check doesn't see a jump from zero.
        _lowPassFilterFactor = _accelerometerUpdateInterval / _lowPassKernelWidthInSeconds;
        _shakeDetectionThreshold *= _shakeDetectionThreshold;
        _lowPassValue = Input.acceleration;
    }

    /// <summary>
    /// Compares each reading with a slowly moving average and throws when the squared difference
    /// reaches 4. For example, smoothed (0,-1,0) and a new reading (0,1.2,0) move the average to
    /// about -0.963, leaving a difference of 2.163, squared 4.68, which throws. The factor is
    /// applied per frame, so the smoothing speed follows the frame rate.
    /// </summary>
    private void ShakeCheck()
    {
        Vector3 acceleration = Input.acceleration;
        _lowPassValue = Vector3.Lerp(_lowPassValue, acceleration, _lowPassFilterFactor);
        Vector3 deltaAcceleration = acceleration - _lowPassValue;

        if (deltaAcceleration.sqrMagnitude >= _shakeDetectionThreshold)
        {
            ThrowDice();
        }
    }
    #endregion
}
