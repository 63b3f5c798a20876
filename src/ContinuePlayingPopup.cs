/*
 * Shows a timed offer to continue the current run, paid for either by watching an ad or by
 * spending gems; running out of time or pressing the back button takes the cancel path. ShowPopup
 * fills the texts from localized format strings, shows one of the two pay buttons, stores the
 * matching callbacks and starts a countdown on a Timer component added in Awake. Update drains the
 * fill image and the seconds label from that timer each frame. Each button handler hides the
 * popup, which stops the timer, before it invokes its stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rays;
using Pixelplacement;

public class ContinuePlayingPopup : MonoBehaviour
{

    /// <summary>
    /// Set in Awake by the last instance to wake and read through Instance; it stays null until
    /// some popup has awoken.
    /// </summary>
    static ContinuePlayingPopup _instance;


    const string CURRENT_RUN_FORMAT_STRING = "CURRENT_RUN";
    const string NEXT_BONUS_FORMAT_STRING = "NEXT_BONUS";

    const string AD_AVAILABLE_TEXT = "WATCH_AD";
    const string NO_ADS_AVAILABLE_TEXT = "NO_ADS_AVAILABLE";

    [SerializeField]
    GameObject _container;

    [SerializeField]
    Text _numberOfCurrentGems;

    [SerializeField]
    Text _currentRunText;
    [SerializeField]
    Text _nextBonusText;

    [SerializeField]
    Text _timeLeftText;
    [SerializeField]
    Image _timeLeftFillImage;

    [SerializeField]
    Button _gemButton;
    [SerializeField]
    Text _gemCost;

    [SerializeField]
    Button _adButton;

    [SerializeField]
    Text _adText;

    [SerializeField]
    Button _cancelButton;

    [SerializeField]
    Image _background;

    bool showBackground;

    Timer _timer;
    bool _timing;

    /// <summary>
    /// Callbacks for the current showing. Enter nulls all three, and ShowPopup then sets only the
    /// ones for the buttons it shows, so pressing a hidden choice never reaches an earlier caller.
    /// </summary>
    Action _onGemButtonPressed;
    Action _onAdButtonPressed;
    Action _onCancelButtonPressed;

    public static ContinuePlayingPopup Instance
    {
        get { return _instance;  }
    }

    void Awake()
    {
        _instance = this;

        // Hidden at start. Enter shows the container and Hide hides it again.
        _container.SetActive(false);

        _gemButton.onClick.AddListener(OnGemButtonPressed);
        _adButton.onClick.AddListener(OnAdButtonPressed);

        // Added at runtime, so each popup owns one timer, and SetTimer restarts it for every
        // showing.
        _timer = gameObject.AddComponent<Timer>();
    }

    public void ShowPopup(float pTime, int pCurrentDistance, int pNextBonusDistance, int gemCost, bool pAdsAvailable, Action pOnGemButtonPressed, Action pOnAdButtonPressed, Action pOnCancelButtonPressed)
    {

        Enter();

        // Routes the device back button to the same path as cancelling.
        BackButtonHandler.Instance.AssignCallback(OnCancelButtonPressed, false);
        _numberOfCurrentGems.text = GameData.currentGameData.GemsBalance.ToString();

        string tempString = LocalizationManager.Instance.GetTranslation(CURRENT_RUN_FORMAT_STRING);
        // Builds the value placed into the localized {0} slot. For example, a distance of 350
        // gives "350 " followed by the translated meter abbreviation.
        string runValue = pCurrentDistance.ToString() + " " + LocalizationManager.Instance.GetTranslation("METER_ABBREV");

        _currentRunText.text = string.Format(tempString, runValue);

        tempString = LocalizationManager.Instance.GetTranslation(NEXT_BONUS_FORMAT_STRING);
        runValue = pNextBonusDistance.ToString() + " " + LocalizationManager.Instance.GetTranslation("METER_ABBREV");

        _nextBonusText.text = string.Format(tempString, runValue);

        _gemCost.text = gemCost.ToString();


        _onAdButtonPressed = null;
        _onGemButtonPressed = null;

        // Both pay buttons start hidden and only one is turned back on below: the ad button when
        // ads are available, otherwise the gem button.
        _gemButton.gameObject.SetActive(false);
        _adButton.gameObject.SetActive(false);

        if (pAdsAvailable)
        {
            _adButton.gameObject.SetActive(true);
            _onAdButtonPressed = pOnAdButtonPressed;
        }

        else
        {
            _gemButton.gameObject.SetActive(true);
            _onGemButtonPressed = pOnGemButtonPressed;
        }

        _onCancelButtonPressed = pOnCancelButtonPressed;


        // Called with the same flag that chose the button. When ads are unavailable, the hidden ad
        // button is also made non-interactable and gets the no-ads label.
        SetAdButtonAvailable(pAdsAvailable);

        SetTimer(pTime);
    }

    /// <summary>
    /// Can also be called while the popup is open to switch the ad button between its watch-ad and
    /// no-ads states. The label is written only when _adText is assigned.
    /// </summary>
    public void SetAdButtonAvailable(bool pAdsAvailable)
    {

        if (pAdsAvailable)
        {
            _adButton.interactable = true;

            string continueAdString = LocalizationManager.Instance.GetTranslation(AD_AVAILABLE_TEXT);

            if (_adText != null)
            {
                _adText.text = continueAdString;
            }
        }

        else
        {
            _adButton.interactable = false;

            string noAdsAvailabe = LocalizationManager.Instance.GetTranslation(NO_ADS_AVAILABLE_TEXT);

            if (_adText != null)
            {
                _adText.text = noAdsAvailabe;
            }
        }
    }

    void SetTimer(float pTime)
    {
        _timing = true;

        _timer.StartTiming(pTime,true,TimerEnded);
    }

    /// <summary>
    /// When time runs out, the result is the same as pressing cancel: the popup hides and the
    /// cancel callback runs.
    /// </summary>
    private bool TimerEnded()
    {
        OnCancelButtonPressed();

        return true;
    }




    public void OnAdButtonPressed()
    {
        // Hide runs before the callback, so a callback that reopens the popup through ShowPopup is
        // not closed again by this handler afterwards.
        Hide();

        AudioManager.Instance.PlayAudio(AudioTracks.PopupButton, false, false, 1f, 1f);

        if (_onAdButtonPressed != null)
        {
            _onAdButtonPressed();
        }
    }

   public  void OnGemButtonPressed()
    {
        Hide();

        AudioManager.Instance.PlayAudio(AudioTracks.PopupButton, false, false, 1f, 1f);

        if (_onGemButtonPressed != null)
        {
            _onGemButtonPressed();
        }
    }

    public  void OnCancelButtonPressed()
    {
        Hide();

        AudioManager.Instance.PlayAudio(AudioTracks.PopupButton, false, false, 1f, 1f);

        if (_onCancelButtonPressed != null)
        {
            _onCancelButtonPressed();
        }
    }

    void Update()
    {

        if (_timing)
        {
            // Fill is the remaining fraction and the label is the remaining whole seconds. With a
            // 10 second total and 3 elapsed, fill is 0.7 and the label reads 7. Mathf.RoundToInt
            // rounds halves to even, so 2.5 seconds left shows 2.
            _timeLeftFillImage.fillAmount = (_timer.TimerTotalDuration - _timer.TimerCurrentDuration) / _timer.TimerTotalDuration;
            _timeLeftText.text = Mathf.RoundToInt(_timer.TimerTotalDuration - _timer.TimerCurrentDuration).ToString();
        }
    }

    public void Enter()
    {
        if (showBackground)
        {
            _background.enabled = true;
        }

        else
        {
            _background.enabled = false;
        }

        // Clears every callback so that no action from an earlier showing survives; ShowPopup
        // assigns the new ones afterwards.
        _onGemButtonPressed = null;
        _onAdButtonPressed = null;
        _onCancelButtonPressed = null;

        _container.SetActive(true);

    }

    public void Hide()
    {
        // Stops the countdown started in SetTimer, so every exit path, whether a choice or the
        // timeout, ends the timing before the container hides.
        _timer.Stop();

        _container.SetActive(false);
    }

}
