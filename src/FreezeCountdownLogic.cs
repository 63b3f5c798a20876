using System;
using Characters;
using Ingame;
using Rays;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class defines the bomb freezing that can apply to a character
/// </summary>
public class FreezeCountdownLogic : PowerUpCountdownLogic
{
    // ==============================================================
    // F I E L D S
    // ==============================================================

    //===================================================================
    // S E R I A L I Z E D   F I E L D S
    //===================================================================
    [SerializeField]
    private Image _baseImage;
    [SerializeField]
    private Image _fillImage;
    [SerializeField]
    private Transform _barParent;
    [SerializeField]
    private Color _vignetteColor = Color.cyan;
    [SerializeField]
    private GameObject _explanationObject;

    [SerializeField]
    private GameObject _labelsStartPoint;

    [SerializeField]
    private GameObject _labelsEndPoint;

    [SerializeField]
    private GameObject[] _rarityLabels;

    /// <summary>
    /// {0} is the colored rarity name, {1} the colored percentage of the max time.
    /// </summary>
    private const string BASE_MESSAGE = "{0} characters get {1} of the max time!";

    //Default value on freeze time
    private const float DEFAULT_FREEZE_TIME = 5f;

    //===================================================================
    // P R I V A T E   F I E L D S
    //===================================================================
    private bool _isActive = false;

    private float _baseBarSize;

    /// <summary>
    /// Ratio of this activation's power to the max normal power; 1 means full bar length.
    /// </summary>
    private float _relationToMax = 1f;
    
    /// <summary>
    /// Should the layout for this type use the explanation text?
    /// </summary>
    [SerializeField]
    private bool _useExplanationText = false;

    /// <summary>
    /// Should labels be used?
    /// </summary>
    [SerializeField]
    private bool _useLabels = false;

    /// <summary>
    /// Use the bar scaling design?
    /// </summary>
    [SerializeField]
    private bool _useBarScaling = false;

    // ==============================================================
    // P R O P E R T I E S
    // ==============================================================

    //===================================================================
    // S T A T I C   P R O P E R T I E S
    //===================================================================
    private static FreezeCountdownLogic _instance;

    /// <summary>
    /// Gets the instance of this class
    /// </summary>
    /// <value>The instance</value>
    public static FreezeCountdownLogic Instance
    {
        get
        {
            // Falls back to a scene search when Start has not run yet or the instance was
            // destroyed.
            if (_instance == null)
            {
                _instance = FindObjectOfType<FreezeCountdownLogic>();
            }

            return _instance;
        }
    }

    //===================================================================
    // G E T T E R   A N D   S E T T E R
    //===================================================================
    /// <summary>
    /// Gets a value indicating whether this instance is active.
    /// </summary>
    /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the freeze of this <see cref="T:FreezeCountdownLogic"/> is active.
    /// </summary>
    /// <value><c>true</c> if freeze active; otherwise, <c>false</c>.</value>
    public bool FreezeActive
    {
        get { return _powerUpTimer.IsTiming; }
    }

    /// <summary>
    /// Is the timer freezing all the bombs?
    /// </summary>
    public static bool IsFreezingBombs = false;

    // ==============================================================
    // M E T H O D S
    // ==============================================================

    /// <summary>
    /// Start this instance
    /// </summary>
    private void Start()
    {
        _defaultPower = DEFAULT_FREEZE_TIME;
        _baseBarSize = _barParent.localScale.x;

        // A second copy destroys itself so only one instance drives the shared static flag and the
        // vignette.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
            // The static flag outlives scene loads, so the surviving instance clears it on start.
            IsFreezingBombs = false;
        }
    }

    /// <summary>
    /// Awake this instance
    /// </summary>
    private void Awake()
    {
        // Labels depend only on rarity powers and anchor positions, not on activation, so they are
        // placed once when the object wakes.
        AdjustLabels();
    }

    private void AdjustLabels()
    {
        if (_useLabels)
        {
            AdjustLabel(CharacterType.Base);
            AdjustLabel(CharacterType.Common);
            AdjustLabel(CharacterType.Rare);
            AdjustLabel(CharacterType.Epic);
            AdjustLabel(CharacterType.Legendary);
            AdjustLabel(CharacterType.Master);
        }
    }

    private void AdjustLabel(CharacterType pCharacterType)
    {
        // Fraction of the maximum normal power, used as the lerp factor; e.g. power 6 of max 10
        // places the label 60% of the way from start to end point.
        float lPowerBasedOnMaximum = GetPower(pCharacterType) / GetMaxNormalPower();

        // The array is indexed by the CharacterType value, so it must hold one slot per type in
        // enum order; an empty slot skips that rarity.
        if (_rarityLabels[(int)pCharacterType] != null)
        {
            _rarityLabels[(int)pCharacterType].transform.position = Vector3.Lerp(_labelsStartPoint.transform.position, _labelsEndPoint.transform.position, lPowerBasedOnMaximum);
        }
    }

    /// <summary>
    /// Update this instance
    /// </summary>
    private void Update()
    {
        UpdateVisuals();

        // Re-asserts the static flag every frame while active, so a reset of IsFreezingBombs
        // elsewhere cannot end the freeze early.
        if (_isActive)
        {
            IsFreezingBombs = true;
        }
    }

    /// <summary>
    /// Activates the power
    /// </summary>
    /// <param name="pCharacterType">Character type.</param>
    public override void ActivatePower(CharacterType pCharacterType, Action pOnPowerupEnded = null)
    {
        _baseImage.enabled = true;
        // The coin power-up is stopped before the freeze begins so the two effects never run at
        // once.
        CoinCountdownLogic.Instance.ForceStop();
        GameManager.Instance.FreezeActiveBombs();
        VignetteScript.Instance.TurnVisible(_vignetteColor);
        // OnTimerFinished is passed as the callback that ends the freeze when the time runs out.
        _powerUpTimer.StartTiming(GetPower(pCharacterType), true, OnTimerFinished);
        // Must be set before SetText, which turns this ratio into the percentage shown.
        _relationToMax = GetPower(pCharacterType) / GetMaxNormalPower();

        SetText(pCharacterType);
        AdjustBarSize();

        IsFreezingBombs = true;
        GameManager.Instance.Character.UpdatePowerupEffect();
        IngameNotificationManager.Instance.ShowNotification(IngameNotificationManager.NotificationType.FreezePowerup);
        PowerUpStarted();
        _isActive = true;

        // The base call runs last, after the freeze state and visuals are in place.
        base.ActivatePower(pCharacterType, pOnPowerupEnded);
    }

    private void AdjustBarSize()
    {
        if (_useBarScaling)
        {

        }
    }

    /// <summary>
    /// Callback to be performed when the power up timer is finished.
    /// </summary>
    /// <returns><c>true</c>, if timer finished was called, <c>false</c> otherwise.</returns>
    public bool OnTimerFinished()
    {
        // Ending order: hide visuals and clear flags first, then refresh the character effect so
        // it sees the freeze as off.
        _baseImage.enabled = false;
        _isActive = false;
        IsFreezingBombs = false;
        VignetteScript.Instance.TurnInvisible();
        _powerUpTimer.Stop();
        GameManager.Instance.Character.UpdatePowerupEffect();
        PowerUpEnded();

        // Always returns true once the freeze has ended.
        return true;
    }

    /// <summary>
    /// Forces the timer to stop
    /// </summary>
    public void ForceStop()
    {
        _baseImage.enabled = false;
        _powerUpTimer.Stop();
        _isActive = false;
        IsFreezingBombs = false;
        PowerUpEnded();
    }

    /// <summary>
    /// Updates the visuals to have the proper fill amount
    /// </summary>
    private void UpdateVisuals()
    {
        // The fill drains from full to empty as the timer runs, and shows 0 whenever no timer is
        // running.
        Timer lTimer = _powerUpTimer;

        if (_fillImage != null && lTimer != null)
        {
            if (lTimer.IsTiming)
            {
                if (_useLabels)
                {
                    // Scaling by _relationToMax makes the bar start at this rarity's share of the
                    // max power, so it lines up with the labels; e.g. power 4 of max 8 starts at
                    // 0.5 and drains to 0.
                    _fillImage.fillAmount = (lTimer.TimerTotalDuration - lTimer.TimerCurrentDuration) / lTimer.TimerTotalDuration * _relationToMax;

                }
                else
                {
                    _fillImage.fillAmount = (lTimer.TimerTotalDuration - lTimer.TimerCurrentDuration) / lTimer.TimerTotalDuration;
                }
            }
            else
            {
                _fillImage.fillAmount = 0f;
            }
        }
        else if (_fillImage != null)
        {
            _fillImage.fillAmount = 0f;
        }
    }

    protected void SetText(CharacterType pCharacterType)
    {
        if (_useExplanationText)
        {
            _explanationObject.SetActive(true);
            // Rounded up, so a ratio of 0.333 reads as 34%.
            string lTimeMessage = Mathf.CeilToInt(100f * _relationToMax) + "%";
            _percentageLabel.text = string.Format(BASE_MESSAGE, GetStringWithColor(pCharacterType, pCharacterType.ToString()), GetStringWithColor(pCharacterType, lTimeMessage));
        }
        else
        {
            _explanationObject.SetActive(false);
        }
    }
}
