/*
 * Runs the distance speed boost and its HUD. Calling AddItem NEEDED_COUNTER times triggers
 * ActivatePower, which stops the coin and freeze countdowns, shows a cyan vignette and asks
 * GameManager to boost by a distance. UpdateMetters then drives the fill bar and meter text while
 * _isActive is true. OnMetersCompleted clears that state and, one second later, ends the powerup
 * and shows the HUD again. ForceStop and FailedBoostSequence are the other exits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contiene tutto il comportamento dello speed boost di distanza.
/// </summary>
public class SpeedBoostLogicManager : Rays.PowerUpCountdownLogic
{
    #region Singleton

    private static SpeedBoostLogicManager _instance;

    public static SpeedBoostLogicManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Falls back to a scene search when Instance is read before Start has assigned it.
                _instance = FindObjectOfType<SpeedBoostLogicManager>();
            }

            return _instance;
        }
    }

    #endregion

    #region Variables

    private const string BASE_MESSAGE = "{0} characters get {1} of the max distance!";

    [SerializeField] private Text _metersCounter;
    [SerializeField] private GameObject _iconParent;
    [SerializeField] private Image[] _icons;
    [SerializeField] private Sprite _iconEnabled;
    [SerializeField] private Sprite _iconDisabled;

    [SerializeField] private Image _fillImage;
    [SerializeField] private Image _baseImage;

    [SerializeField] private Color _vignetteColor = Color.cyan;

    [SerializeField] private Transform _barParent;

    [SerializeField] private GameObject _explanationObject;

    private bool _isActive = false;

    private const int NEEDED_COUNTER = 3;
    private const float DEFAULT_POWER_DISTANCE = 25;

    private int _counter = 0;
    private float _targetMetter = 0;

    private float _relationToMax = 1;


    private float _baseBarSize;

    [SerializeField] private bool _useExplanationText;

    public static bool IsSpeedBoostActive = false;

    #endregion

    #region Properties

    public bool IsActive
    {
        get
        {
            return _isActive;
        }
    }


    #endregion

    #region Function
    // Use this for initialization
    void Start()
    {
        // Sets the inherited default power to 25 for this boost.
        _defaultPower = DEFAULT_POWER_DISTANCE;

        _instance = this;

        _UIContainer.SetActive(false);

        // Saves the bar's starting x scale.
        _baseBarSize = _barParent.localScale.x;
    }

    void AdjustBarSize ()
    {

    }


    #region Activation

    /// <summary>
    /// Does nothing at all, not even the base activation, while the character is dead.
    /// </summary>
    public void ActivatePower(Characters.CharacterType pCharacterType, float pDistance, System.Action pOnPowerupEnded = null)
    {
        if (!GameManager.Instance.CharacterDead)
        {
            _fillImage.fillAmount = 0;

            _iconParent.SetActive(false);
            _metersCounter.gameObject.SetActive(true);

            _metersCounter.text = "0";

            CoinCountdownLogic.Instance.ForceStop();
            FreezeCountdownLogic.Instance.ForceStop();

            VignetteScript.Instance.TurnVisible(_vignetteColor);


            float distance = (pDistance);

            _targetMetter = distance;

            // Ratio of this boost to the maximum normal power. For example, if GetMaxNormalPower
            // returns 50, a 25 meter boost gives 0.5, which SetText shows as 50%.
            _relationToMax = distance / GetMaxNormalPower();
            AdjustBarSize();
            GameManager.Instance.Boost(distance);
            PowerUpStarted();
            _isActive = true;

            // The base activation runs last, after the local UI and state are set up.
            base.ActivatePower (pCharacterType, pOnPowerupEnded);
        }

    }

    /// <summary>
    /// Looks up the distance for the character type, then uses the distance overload above.
    /// </summary>
    public override void ActivatePower(Characters.CharacterType pCharacterType, System.Action pOnPowerupEnded = null)
    {
        float distance = GetPower(pCharacterType);

        ActivatePower(pCharacterType, distance, pOnPowerupEnded);
    }

    public void ActivatePowerAfterTransformation(Characters.CharacterType pCharacterType, System.Action pOnPowerupEnded = null)
    {
        if(!GameManager.Instance.CharacterDead)
        {
            // The boost distance comes from the backend per character. When it is 0 no boost or UI
            // change happens, but the base activation below still runs.
            float distance = BackendGameData.Instance.GetIntKey(GameData.currentGameData.SelectedCharacter.characterType, BackendGameData.Variables.START_BOOST_DISTANCE);

            if(distance != 0)
            {
                Messenger.Broadcast(DodgeEventType.GrabbedBoostPowerup);
                ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.Powerup);
                _iconParent.SetActive(false);
                _metersCounter.gameObject.SetActive(true);

                CoinCountdownLogic.Instance.ForceStop();
                FreezeCountdownLogic.Instance.ForceStop();

                VignetteScript.Instance.TurnVisible(_vignetteColor);
                _targetMetter = distance;
                GameManager.Instance.Boost(distance);
                PowerUpStarted();
                _isActive = true;
            }
            base.ActivatePower(pCharacterType, pOnPowerupEnded);

        }


    }


    #endregion

    public void UpdateMetters(float pValue)
    {
        if (_isActive)
        {
            if (_metersCounter != null)
            {

                if (pValue > 0)
                {
                    // Fill is progress over the target. For example, 10 of 25 meters gives 0.4 and
                    // the text reads 10 plus the meter abbreviation.
                    _fillImage.fillAmount = pValue / _targetMetter;
                    _metersCounter.text = ((int)pValue).ToString() + " " + LocalizationManager.Instance.GetTranslation("METER_ABBREV");
                }
                else
                {
                    // Zero or negative progress shows an empty bar and "0".
                    _fillImage.fillAmount = 0;
                    
                    _metersCounter.text = "0 " + LocalizationManager.Instance.GetTranslation("METER_ABBREV");
                }

            }
        }
    }

    /// <summary>
    /// Clears the item count and active flag, then delays the rest of the shutdown through the
    /// coroutine.
    /// </summary>
    public bool OnMetersCompleted()
    {
        _counter = 0;
        _isActive = false;
        VignetteScript.Instance.TurnInvisible();
        GameManager.Instance.Character.UpdatePowerupEffect();
        StartCoroutine(HideMetersCounter());
        return true;
    }

    private IEnumerator HideMetersCounter()
    {
        // Waits one second before ending the powerup and showing the HUD.
        yield return new WaitForSeconds(1);
        PowerUpEnded();
        HudController.Show();
    }

    /// <summary>
    /// Ends at once; the vignette and item counter are left untouched here.
    /// </summary>
    public void ForceStop()
    {

        _isActive = false;

        PowerUpEnded();
    }

    public void ShowIconContainers()
    {
        _iconParent.SetActive(true);
        _UIContainer.SetActive(false);
        HudController.Hide();
    }

    public void AddItem()
    {
        _UIContainer.SetActive(false);
        HudController.Hide();
        _iconParent.SetActive(true);
        // Marks the icon at the current count, then increments. Starting from 0, the third call
        // reaches NEEDED_COUNTER and fires activation. _icons needs at least NEEDED_COUNTER
        // entries, and _counter must be reset, for example by InitBoostSequence, or the index goes
        // out of range.
        _icons[_counter].sprite = _iconEnabled;
        _counter++;


        if(_counter == NEEDED_COUNTER)
        {
            ActivatePower(GameData.currentGameData.SelectedCharacter.characterType);
        }
    }

    /// <summary>
    /// Starts a fresh collection: counter at 0, meters hidden and every icon shown disabled.
    /// </summary>
    public void InitBoostSequence()
    {
        _counter = 0;
        _metersCounter.gameObject.SetActive(false);
        _iconParent.SetActive(true);
        for (int i = 0; i < _icons.Length; i++)
        {
            _icons[i].sprite = _iconDisabled;
        }

    }

    public void FailedBoostSequence()
    {
        HudController.Show();

        _UIContainer.SetActive(false);
        _iconParent.SetActive(false);
        _counter = 0;
        _isActive = false;

        for (int i = 0; i < _icons.Length; i++)
        {
            _icons[i].sprite = _iconDisabled;
        }

    }

    protected void SetText(Characters.CharacterType pCharacterType)
    {

        if (_useExplanationText)
        {
            _explanationObject.SetActive(true);
            // Rounds up. For example, a ratio of 0.333 gives 34%.
            string percentage = Mathf.CeilToInt(100 * _relationToMax) + "%";

            // BASE_MESSAGE receives the colored character name as {0} and the colored percentage
            // as {1}.
            _percentageLabel.text = string.Format(BASE_MESSAGE, GetStringWithColor(pCharacterType, pCharacterType.ToString()), GetStringWithColor(pCharacterType, percentage));
        }
        else
        {
            _explanationObject.SetActive(false);
        }
    }


    #endregion

}
