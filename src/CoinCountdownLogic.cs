/*
 * Coin power-up countdown, kept as a singleton. Activation force-stops the freeze power-up, shows
 * a colored vignette and starts a one-shot timer sized by the character's rarity. It also sets the
 * static IsCoinBombs flag and refreshes the character's power-up effect. Update redraws the fill
 * bar every frame from the timer. When labels are enabled, the bar is scaled so a full bar means
 * the maximum normal power, and one label per rarity is placed along the bar at its power's share
 * of that maximum. The timer callback or ForceStop clears the flag and calls PowerUpEnded.
 */
using Characters;
using Rays;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoinCountdownLogic : PowerUpCountdownLogic
{
	[SerializeField]
	private Image _baseImage;

	[SerializeField]
	private Image _fillImage;

	[SerializeField]
	private Transform _barParent;

	[SerializeField]
	private GameObject _explanationObject;

	[SerializeField]
	private GameObject _labelsStartPoint;

	[SerializeField]
	private GameObject _labelsEndPoint;

	[SerializeField]
	private GameObject[] _rarityLabels;

	private const float DEFAULT_COIN_BOMBS_TIME = 5f;

	private bool _isActive;

	private float _baseBarSize;

	[SerializeField]
	private bool _useExplanationText;

	[SerializeField]
	private bool _useLabels;

	[SerializeField]
	private bool _useBarScaling;

	[SerializeField]
	private Color _vignetteColor = Color.yellow;

	private float _relationToMax = 1f;

	private static CoinCountdownLogic _instance;

	private const string BASE_MESSAGE = "{0} characters get {1} of the max time!";

	public static bool IsCoinBombs = false;

	public static CoinCountdownLogic Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<CoinCountdownLogic>();
			}
			return _instance;
		}
	}

	public bool CoinsActive => _powerUpTimer.IsTiming;

	private void Start()
	{
		_defaultPower = DEFAULT_COIN_BOMBS_TIME;
		_baseBarSize = _barParent.localScale.x;
		// _defaultPower and _baseBarSize are set before the duplicate check, so a duplicate also
		// writes them before it is destroyed.
		if (_instance != null && _instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		_instance = this;
		IsCoinBombs = false;
	}

	private void Awake()
	{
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
		float power = GetPower(pCharacterType);
		float maxNormalPower = GetMaxNormalPower();
		// t is the rarity's share of the longest normal duration. A power of 3 against a maximum
		// of 6 places that label halfway between the start and end points.
		float t = power / maxNormalPower;
		// The label array is indexed by the CharacterType value, so its order must match the enum
		// order from Base to Master.
		if (_rarityLabels[(int)pCharacterType] != null)
		{
			_rarityLabels[(int)pCharacterType].transform.position = Vector3.Lerp(_labelsStartPoint.transform.position, _labelsEndPoint.transform.position, t);
		}
	}

	private void Update()
	{
		UpdateVisuals();
		if (_isActive)
		{
			// While active, the static flag is set again every frame, so another writer clearing
			// it lasts at most one frame.
			IsCoinBombs = true;
		}
	}

	private void UpdateVisuals()
	{
		Timer powerUpTimer = _powerUpTimer;
		if (_fillImage != null && powerUpTimer != null)
		{
			if (powerUpTimer.IsTiming)
			{
				if (_useLabels)
				{
					// Example: a 4 s timer against a 5 s maximum gives t = 0.8. After 1 s the fill
					// is (4 - 1) / 4 * 0.8 = 0.6, so a shorter power starts with a shorter bar.
					float t = powerUpTimer.TimerTotalDuration / GetMaxNormalPower();
					_fillImage.fillAmount = (powerUpTimer.TimerTotalDuration - powerUpTimer.TimerCurrentDuration) / powerUpTimer.TimerTotalDuration * t;
				}
				else
				{
					_fillImage.fillAmount = (powerUpTimer.TimerTotalDuration - powerUpTimer.TimerCurrentDuration) / powerUpTimer.TimerTotalDuration;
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

	public override void ActivatePower(CharacterType pCharacterType, Action pOnPowerupEnded = null)
	{
		_baseImage.enabled = true;
		FreezeCountdownLogic.Instance.ForceStop();
		VignetteScript.Instance.TurnVisible(_vignetteColor);
		// The timer runs once and calls OnTimerFinished at the end.
		_powerUpTimer.StartTiming(GetPower(pCharacterType), timeOnce: true, OnTimerFinished);
		// _relationToMax must be set before SetText, which prints it as a percentage.
		_relationToMax = GetPower(pCharacterType) / GetMaxNormalPower();
		SetText(pCharacterType);
		AdjustBarSize();
		IsCoinBombs = true;
		GameManager.Instance.Character.UpdatePowerupEffect();
		IngameNotificationManager.Instance.ShowNotification(IngameNotificationManager.NotificationType.CoinPowerup);
		PowerUpStarted();
		_isActive = true;
		base.ActivatePower(pCharacterType, pOnPowerupEnded);
	}

	private void AdjustBarSize()
	{
		if (_useBarScaling)
		{
		}
	}

	private bool OnTimerFinished()
	{
		_baseImage.enabled = false;
		_isActive = false;
		// The timer path also hides the vignette and refreshes the character effect. ForceStop
		// below does neither and only clears state and calls PowerUpEnded.
		IsCoinBombs = false;
		VignetteScript.Instance.TurnInvisible();
		_powerUpTimer.Stop();
		GameManager.Instance.Character.UpdatePowerupEffect();
		PowerUpEnded();
		return true;
	}

	public void ForceStop()
	{
		_baseImage.enabled = false;
		_powerUpTimer.Stop();
		_isActive = false;
		IsCoinBombs = false;
		PowerUpEnded();
	}

	protected void SetText(CharacterType pCharacterType)
	{
		if (_useExplanationText)
		{
			_explanationObject.SetActive(value: true);
			// Rounded up to a whole percent: a relation of 0.5 prints "50%".
			string arg = Mathf.CeilToInt(100f * _relationToMax) + "%";
			// The rarity name and the percentage are both colored for the rarity before they are
			// inserted into the message.
			_percentageLabel.text = string.Format("{0} characters get {1} of the max time!", GetStringWithColor(pCharacterType, pCharacterType.ToString()), GetStringWithColor(pCharacterType, arg));
		}
		else
		{
			_explanationObject.SetActive(value: false);
		}
	}
}
