/*
 * Runs the time-freeze power-up as a single instance. Activation notifies listeners through
 * onTimeFreeze, stops the coin power, shows a colored vignette and starts a fixed 10 second timer
 * whose end calls OnTimerFinished. Every frame, UpdateVisuals turns the timer's progress into a
 * fill bar. OnTimerFinished undoes the activation and refreshes character state. ForceStop ends
 * the power early.
 */
using UnityEngine;
using UnityEngine.UI;
using Rays;
using Characters;

/// <summary>
/// Time freeze countdown logic.
/// </summary>
public class TimeFreezeCountdownLogic : PowerUpCountdownLogic
{
	private const string BASE_MESSAGE = "{0} characters get {1} of the max time!";

	[SerializeField]
	private Image _baseImage;
	[SerializeField]
	private Image _fillImage;
	[SerializeField]
	private Transform _barParent;
	[SerializeField]
	private Color _vignetteColor = Color.cyan;
	// Freeze default time
	private const float DEFAULT_FREEZE_TIME = 10f;

	// Delegates and events
	public delegate void OnBombTimeFreeze(bool pValue);
	/// <summary>
	/// Listeners receive true when the freeze starts and false when it ends.
	/// </summary>
	public OnBombTimeFreeze onTimeFreeze;
	private bool _isActive;

	public bool IsActive
	{
		get{return _isActive;}
	}

	private static TimeFreezeCountdownLogic _instance;
	public static TimeFreezeCountdownLogic Instance
	{
		get
		{
			// Found lazily in the scene on first access, so the property works before Start has
			// run.
			if (_instance == null)
			{
				_instance = FindObjectOfType<TimeFreezeCountdownLogic>();
			}

			return _instance;
		}
	}

	// Holds base bar lenght to calculate scale based on power time
	private float _baseBarSize;
	[SerializeField]
	private bool _useBarScaling;
	// Relation to max power
	private float _relationToMax = 1;

	void Start()
	{
		// These values are set before the duplicate check, so a copy that is about to be destroyed
		// also sets them.
		_defaultPower = DEFAULT_FREEZE_TIME;
		_baseBarSize = _barParent.localScale.x;

		if (_instance != null && _instance != this)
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

	public override void ActivatePower(CharacterType pCharacterType, System.Action pOnPowerupEnded = null)
	{
		if (onTimeFreeze != null)
		{
			onTimeFreeze(true);
		}

		_baseImage.enabled = true;
		// The coin countdown is stopped before the freeze starts.
		CoinCountdownLogic.Instance.ForceStop();

		VignetteScript.Instance.TurnVisible(_vignetteColor);

		// Always runs for DEFAULT_FREEZE_TIME, whatever the character type.
		_powerUpTimer.StartTiming(DEFAULT_FREEZE_TIME, true, OnTimerFinished);
		_relationToMax = 1.0f;
		AdjustBarSize();
		GameManager.Instance.Character.UpdatePowerupEffect();
		PowerUpStarted();
		// Set before base.ActivatePower, so the power counts as active while the base logic runs.
		_isActive = true;
		base.ActivatePower(pCharacterType, pOnPowerupEnded);
		GameManager.Instance.Character.EnableCharacterBells(true);
	}

	private void AdjustBarSize()
	{
		if (_useBarScaling)
		{
		}
	}

	/// <summary>
	/// Timer callback that reverses each step of ActivatePower and then returns true to the timer.
	/// </summary>
	public bool OnTimerFinished()
	{
		_baseImage.enabled = false;
		_isActive = false;
		VignetteScript.Instance.TurnInvisible();
		_powerUpTimer.Stop();
		GameManager.Instance.Character.UpdatePowerupEffect();
		PowerUpEnded();

		if (onTimeFreeze != null)
		{
			onTimeFreeze(false);
		}

		GameManager.Instance.Character.EnableCharacterBells(false);
		GameManager.Instance.Character.ValidateRandomActionState();

		return true;
	}

	/// <summary>
	/// Ends the power, clearing the vignette and telling listeners if it was running, without the
	/// character-state steps that OnTimerFinished performs.
	/// </summary>
	public void ForceStop()
	{
		// The earlier state is saved first, because the vignette and the false notification only
		// make sense if a freeze was actually running.
		bool wasActive = _isActive;
		_baseImage.enabled = false;
		_powerUpTimer.Stop();
		_isActive = false;
		GameManager.Instance.Character.EnableCharacterBells(false);
		// Runs whether or not the power was active.
		PowerUpEnded();

		if (wasActive)
		{
			VignetteScript.Instance.TurnInvisible();

			if (onTimeFreeze != null)
			{
				onTimeFreeze(false);
			}
		}
	}

	private void UpdateVisuals()
	{
		Timer powerUpTimer = _powerUpTimer;

		if (_fillImage != null && powerUpTimer != null)
		{
			if (powerUpTimer.IsTiming)
			{
				// Shows the fraction of time left: with a total of 10 and a current value of 2.5,
				// the fill is 0.75.
				_fillImage.fillAmount = (powerUpTimer.TimerTotalDuration - powerUpTimer.TimerCurrentDuration) / powerUpTimer.TimerTotalDuration;
			}
			else
			{
				// The bar is set to empty whenever the timer is stopped or missing.
				_fillImage.fillAmount = 0f;
			}
		}
		else if (_fillImage != null)
		{
			_fillImage.fillAmount = 0f;
		}
	}
}
