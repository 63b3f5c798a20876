/*
 * Runs the invulnerability power-up on top of PowerUpCountdownLogic. Activation stops any coin
 * power-up, shows a coloured vignette and the bar image, starts a timer of INVULNERABILITY_TIME
 * seconds and turns on the character's bells. The timer's finish callback undoes the visuals.
 * Update redraws the fill bar every frame from _powerUpTimer. Instance finds the object lazily,
 * and Start destroys any duplicate.
 */
using System;
using Rays;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InvulnerableCountdownLogic : PowerUpCountdownLogic
{
    private const string BASE_MESSAGE = "{0} characters get {1} of the max time!";

    [SerializeField]
    private Image _baseImage;

    [SerializeField]
    private Image _fillImage;

    [SerializeField]
    private Transform _barParent;

    /// <summary>
    /// Because this is public and static, other code can change the duration. Start copies it into
    /// _defaultPower, and ActivatePower reads it again on every activation.
    /// </summary>
    public static float INVULNERABILITY_TIME = 10;
    
    private bool _isActive;

    private float _baseBarSize;

    private static InvulnerableCountdownLogic _instance;

    [SerializeField]
    private Color _vignetteColor = Color.cyan;
 
    private float _relationToMax = 1;

    public static InvulnerableCountdownLogic Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InvulnerableCountdownLogic>();
            }

            return _instance;
        }
    }

    public bool IsActive
    {
        get
        {
            return _isActive;
        }
    }

    /// <summary>
    /// True while the power-up timer runs, which is the same condition the fill bar uses.
    /// </summary>
    public bool FreezeActive
    {
        get
        {
            return _powerUpTimer.IsTiming;
        }
    }

    // Use this for initialization
    void Start ()
    {
        _defaultPower = INVULNERABILITY_TIME;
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
        _powerUpTimer.StartTiming(INVULNERABILITY_TIME, true, OnTimerFinished);
        _relationToMax = 1;
        GameManager.Instance.Character.UpdatePowerupEffect();
        PowerUpStarted();
        _isActive = true;
        base.ActivatePower(pCharacterType, pOnPowerupEnded);
        GameManager.Instance.Character.EnableCharacterBells(true);
    }

    /// <summary>
    /// This is the completion callback given to StartTiming. Besides hiding the visuals, it stops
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
                // The fill shows the remaining fraction: a 10-second timer with a current duration
                // of 4 gives (10-4)/10 = 0.6.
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
