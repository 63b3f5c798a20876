/*
 * Runs a collect-three power-up. Each collected piece lights one icon, and the third piece calls
 * ActivatePower. ActivatePower stops the coin and freeze countdowns, starts the shared timer with
 * a per-character duration, and shows a draining bar, a vignette and explanation text.
 * InitSequence arms a run, AddItem advances it and FailedSequence clears it. OnTimerFinished and
 * ForceStop both end an active power, but only ForceStop also clears the sequence flag and shows
 * the HUD. The static IsCubezillaActive flag mirrors _isActive for other systems and is set again
 * every frame while the power is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rays;


public class CubezillaLogicManager : PowerUpCountdownLogic {
	/// <summary>
	/// Placeholder 0 takes the colored character type name and placeholder 1 takes the colored
	/// percentage built in SetText.
	/// </summary>
	private const string BASE_MESSAGE = "{0} characters get {1} of the max time!";

	[SerializeField] private Image _baseImage;
	[SerializeField] private Image _fillImage;
	[SerializeField] private Transform _barParent;

	[SerializeField] private GameObject _explanationObject;
	[SerializeField] private GameObject _iconParent;
	[SerializeField] private Image[] _icons;
	[SerializeField] private Sprite _iconEnabled;
	[SerializeField] private Sprite _iconDisabled;

	[SerializeField] private GameObject _labelsStartPoint;
	[SerializeField] private GameObject _labelsEndPoint;
	[SerializeField] private GameObject[] _rarityLabels;

	/// <summary>
	/// Index of the next icon to light; reaching NEEDED_COUNTER triggers the power.
	/// </summary>
	private int _counter;
	private const int NEEDED_COUNTER = 3;
	private bool _sequenceActive;

	private const float DEFAULT_CUBEZILLA_TIME = 8f;

	//Used as references for other systems
	public static bool IsCubezillaActive;

	public static float STUMP_COINT_RATE = 0.5f;
	public static int STUMP_COINT_VALUE = 2;

	bool _isActive;

    public bool IsActive { get { return _isActive; } }

    static CubezillaLogicManager _instance;
	/// <summary>
	/// Falls back to a scene search until Start assigns the running instance.
	/// </summary>
	public static CubezillaLogicManager Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType(typeof(CubezillaLogicManager)) as CubezillaLogicManager;
			}

			return _instance;
		}
	}

	private float _baseBarSize;

	[SerializeField] private bool _useExplanationText;
	[SerializeField] private bool _useLabels;
	[SerializeField] private bool _useBarScaling;

	[SerializeField] private Color _vignetteColor = Color.cyan;

	/// <summary>
	/// Power duration of the active character divided by the max normal power; it scales both the
	/// fill and the percentage text.
	/// </summary>
	private float _relationToMax = 1f;

	public bool CubezillaActive {
		get { return _powerUpTimer.IsTiming; }
	}

	void Start() {
		_defaultPower = DEFAULT_CUBEZILLA_TIME;

		_baseBarSize = _barParent.localScale.x; 

		_instance = this;
		_UIContainer.SetActive (false);
	}

	private void Awake() {
		AdjustLabels ();
	}

	private void AdjustLabels() {
		if (_useLabels) {
			AdjustLabel (Characters.CharacterType.Base);
			AdjustLabel (Characters.CharacterType.Common);
			AdjustLabel (Characters.CharacterType.Rare);
			AdjustLabel (Characters.CharacterType.Epic);
			AdjustLabel (Characters.CharacterType.Legendary);
			AdjustLabel (Characters.CharacterType.Master);
		}
	}

	/// <summary>
	/// Places each rarity label along the start-to-end line at its share of the max time, so a
	/// power of 4 against a max of 8 puts the label at the midpoint. _rarityLabels is indexed by
	/// the enum value, so it needs a slot for each type listed in AdjustLabels.
	/// </summary>
	private void AdjustLabel(Characters.CharacterType pCharacterType) {
		float relativeTime = GetPower(pCharacterType) / GetMaxNormalPower();

		if (_rarityLabels [(int)pCharacterType] != null) {
			_rarityLabels [(int)pCharacterType].transform.position = Vector3.Lerp (_labelsStartPoint.transform.position, _labelsEndPoint.transform.position, relativeTime);
		}
	}

	void Update() {
		UpdateVisuals();

		if (_isActive) {
			IsCubezillaActive = true;
		}
	}

	public override void ActivatePower(Characters.CharacterType pCharacterType, Action pOnPowerupEnded = null) {
        // Nothing happens while the character is dead.
        if (!GameManager.Instance.CharacterDead)
        {

            _iconParent.SetActive(false);

            Messenger.Broadcast(DodgeEventType.GrabbedCubezillaPowerup);

            ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.Powerup);

            _UIContainer.SetActive(true);
            _baseImage.enabled = true;

            // Stops the other two countdown power-ups so they don't run alongside this one.
            CoinCountdownLogic.Instance.ForceStop();
            FreezeCountdownLogic.Instance.ForceStop();

            VignetteScript.Instance.TurnVisible(_vignetteColor);

            _powerUpTimer.StartTiming(GetPower(pCharacterType), true, OnTimerFinished);
            // Must be computed before SetText, which builds its percentage from this value.
            _relationToMax = GetPower(pCharacterType) / GetMaxNormalPower();

            SetText(pCharacterType);
            AdjustBarSize();

            IsCubezillaActive = true;
            PowerUpStarted();

            _isActive = true;

            base.ActivatePower(pCharacterType, pOnPowerupEnded);
        }
	}

	private void AdjustBarSize() {
		if (_useBarScaling) {
		}
	}

	/// <summary>
	/// Passed to the timer as its end callback; the bool return matches that callback's signature.
	/// </summary>
	public bool OnTimerFinished() {
		_baseImage.enabled = false;
		_isActive = false;
		IsCubezillaActive = false;

		VignetteScript.Instance.TurnInvisible();

		_powerUpTimer.Stop();

		GameManager.Instance.Character.UpdatePowerupEffect();
		PowerUpEnded();

		return true;
	}

	/// <summary>
	/// Ends the power like OnTimerFinished does, but also drops an armed sequence and shows the HUD
	/// again.
	/// </summary>
	public void ForceStop() {
		_baseImage.enabled = false;

		_isActive = false;
		IsCubezillaActive = false;
		_sequenceActive = false;

		VignetteScript.Instance.TurnInvisible();
		_powerUpTimer.Stop();

		GameManager.Instance.Character.UpdatePowerupEffect();
		HudController.Show (true);
		PowerUpEnded();
	}

	/// <summary>
	/// Fill is (total − current) / total, so total 8 and current 2 give 0.75. With labels on and
	/// _relationToMax at 0.5 this becomes 0.375, so the bar starts at the character's share of the
	/// max. With no timer, or a timer that isn't running, the fill is 0.
	/// </summary>
	private void UpdateVisuals() {
		Timer t = _powerUpTimer;

		if (_fillImage != null && t != null) {
			if (t.IsTiming) {
				if (_useLabels) {
					_fillImage.fillAmount = ((t.TimerTotalDuration - t.TimerCurrentDuration) / t.TimerTotalDuration) * _relationToMax;
				} else {
					_fillImage.fillAmount = (t.TimerTotalDuration - t.TimerCurrentDuration) / t.TimerTotalDuration;
				}
			} else {
				_fillImage.fillAmount = 0;
			}
		} else if (_fillImage != null) {
			_fillImage.fillAmount = 0;
		}
	}

	public void AddItem() {
		// Calls after the third piece are ignored until InitSequence resets the counter; _icons
		// needs at least NEEDED_COUNTER entries.
		if (_counter < NEEDED_COUNTER) {
			_UIContainer.SetActive(false);
			HudController.Hide();

			_iconParent.SetActive (true);

			_icons[_counter].sprite = _iconEnabled;
			_counter++;

			if (_counter == NEEDED_COUNTER) {
				ActivatePower (GameData.currentGameData.SelectedCharacter.characterType);
			}
		}
	}

	/// <summary>
	/// Only acts on an armed sequence, so repeated misses do nothing further.
	/// </summary>
	public void FailedSequence() {
		if (_sequenceActive) {
			HudController.Show (true);
			_UIContainer.SetActive (false);
			_iconParent.SetActive (false);

			_sequenceActive = false;
			_counter = 0;
			_isActive = false;

			for (int i = 0; i < _icons.Length; i++) {
				_icons [i].sprite = _iconDisabled;
			}
		}
	}

	public void ShowIconContainers() {
		_iconParent.SetActive (true);
		_UIContainer.SetActive (false);
		HudController.Hide ();
	}

	public void InitSequence() {
		// Ignored while the power runs, so a new sequence can't reset the icons mid-effect.
		if (!_isActive) {
			_counter = 0;
			_sequenceActive = true;
			_iconParent.SetActive (true);

			for (int i = 0; i < _icons.Length; i++) {
				_icons [i].sprite = _iconDisabled;
			}
		}
	}

	protected void SetText(Characters.CharacterType pCharacterType) {
		if (_useExplanationText) {
			_explanationObject.SetActive(true);
			// Rounded up, so a share of 1/3 reads as 34%.
			string percentageString = Mathf.CeilToInt(_relationToMax * 100).ToString() + "%";
			_percentageLabel.text = string.Format(BASE_MESSAGE,
				GetStringWithColor(pCharacterType, pCharacterType.ToString()), GetStringWithColor(pCharacterType, percentageString));
		} else {
			_explanationObject.SetActive(false);
		}
	}
}
