/*
 * Runs the magnet power-up on top of PowerUpCountdownLogic. Activation stops any coin power-up,
 * shows a coloured vignette and the bar image, and starts a fixed 10-second timer whose finish
 * callback undoes the visuals. Update redraws the fill bar every frame from _powerUpTimer.
 * Instance finds the object lazily, and Start destroys any duplicate.
 */
using System;
using Rays;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MagnetCountdownLogic : PowerUpCountdownLogic
{
    private const string BASE_MESSAGE = "{0} characters get {1} of the max time!";

    [SerializeField]
    private Image _baseImage;

    [SerializeField]
    private Image _fillImage;

    [SerializeField]
    private Transform _barParent;

    /// <summary>
    /// Every activation uses this fixed duration, and Start copies it into _defaultPower.
    /// </summary>
    private const float DEFAULT_MAGNET_TIME = 10;//Magnet Time

    private bool _isActive;

    private float _baseBarSize;

    [SerializeField]
    private bool _useBarScaling;

    private static MagnetCountdownLogic _instance;

    [SerializeField]
    private Color _vignetteColor = Color.cyan;

    private float _relationToMax = 1;

    public bool IsActive
    {
        get
        {
            return _isActive;
        }
    }

    public static MagnetCountdownLogic Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MagnetCountdownLogic>();
            }

            return _instance;
        }
    }

    // Use this for initialization
    void Start ()
    {
        _defaultPower = DEFAULT_MAGNET_TIME;
        _baseBarSize = _barParent.localScale.x;
        if(_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    private void Update()
    {
        UpdateVisuals();
    }

    /// <summary>
    /// _isActive is set before the base activation, so IsActive already reads true while the base
    /// implementation runs.
    /// </summary>
    public override void ActivatePower(Characters.CharacterType pCharacterType, Action pOnPowerupEnded = null)
    {
        _baseImage.enabled = true;
        CoinCountdownLogic.Instance.ForceStop();
        VignetteScript.Instance.TurnVisible(_vignetteColor);
        _powerUpTimer.StartTiming(DEFAULT_MAGNET_TIME, true, OnTimerFinished);
        _relationToMax = 1;
        AdjustBarSize();
        GameManager.Instance.Character.UpdatePowerupEffect();
        PowerUpStarted();
        _isActive = true;
        base.ActivatePower(pCharacterType, pOnPowerupEnded);
    }

    private void AdjustBarSize()
    {
        if(_useBarScaling)
        {
            
        }
    }

    /// <summary>
    /// This is the completion callback given to StartTiming. It hides the bar and vignette, stops
    /// the timer, refreshes the character's power-up effect and returns true to the timer.
    /// </summary>
    public bool OnTimerFinished()
    {
        _baseImage.enabled = false;
        _isActive = false;
        VignetteScript.Instance.TurnInvisible();
        _powerUpTimer.Stop();
        GameManager.Instance.Character.UpdatePowerupEffect();
        PowerUpEnded();
        return true;
    }

    /// <summary>
    /// Ends the power at once but, unlike OnTimerFinished, leaves the vignette and the character's
    /// effect unchanged.
    /// </summary>
    public void ForceStop()
    {
        _baseImage.enabled = false;
        _powerUpTimer.Stop();
        _isActive = false;
        PowerUpEnded();
    }

    private void UpdateVisuals()
    {
        Timer timer = _powerUpTimer;

        if (_fillImage != null && timer != null)
        {
            if (timer.IsTiming)
            {
                // The fill shows the remaining fraction: a current duration of 2.5 on a 10-second
                // timer gives (10-2.5)/10 = 0.75.
                _fillImage.fillAmount = (timer.TimerTotalDuration - timer.TimerCurrentDuration) / timer.TimerTotalDuration;
            }
            else
            {
                _fillImage.fillAmount = 0;
            }
        }
        else if (_fillImage != null)
        {
            _fillImage.fillAmount = 0;
        }
    }
}
