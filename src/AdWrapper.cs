/*
 * Gates and runs rewarded video ads through the AdManager singleton, keeping a per-day cap for
 * each of two purposes in PlayerPrefs. IsAdAvailable first rolls the daily counters over when the
 * stored day string differs from today, then checks the cap for the requested purpose. ShowAd
 * mutes audio, stores the caller's reward and cancel callbacks, raises the purpose counter, points
 * AdManager's event slots at this class and shows a loading screen until the ad opens. Reward and
 * close events meet in ForwardToCorrespondingCallback, which picks the stored callback to run and
 * then clears the AdManager callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Rays;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class AdWrapper : MonoBehaviour {
	/// <summary>
	/// PlayerPrefs keys: the day the counters were last reset, and the watch count for each purpose
	/// on that day.
	/// </summary>
	private const string AD_COUNT_DAY = "Ad_Watching_Day";
	private const string REVIVE_AD_COUNT = "Retry_Ad_Count";
	private const string SPEED_UP_AD_COUNT = "Speed_Up_Ad_Count";
	/// <summary>
	/// Caps are compared with a strict greater-than in IsAdAvailable, so a purpose stays available
	/// while its count equals the cap; with a cap of 3, a count of 3 still passes and 4 does not.
	/// </summary>
	private const int MAX_REVIVE_AD_COUNT = 5;
	private const int MAX_SPEED_UP_COUNT = 3;
    private static AdWrapper _instance;

    private const string AD_LENGTH_FORMAT_STRING = "This is a {0} ad.";
    private const float LONG_AD_TIME_LENGTH = 20f;
    private const float SHORT_AD_TIME_LENGTH = 10f;
    [SerializeField] private GameObject _container;
    [SerializeField] private Text _adLengthText;
    [SerializeField] private Text _timeLeftText;
    [SerializeField] private Image _timeLeftFillImage;
    [SerializeField] private Button _cancelAdButton;
    private Timer _timer;
    private bool _timing;
    private Action _onAdWatchedCompletely;
    private Action _onCancelAdButtonPressed;
    /// <summary>
    /// Callbacks for the current ShowAd request, kept apart from the pair that Enter clears;
    /// WaitForCallbacks nulls them after it has run one.
    /// </summary>
    private Action AdWatchedCompletely;
    private Action CancelAdButtonPressed;
	/// <summary>
	/// Set by the AdManager rewarded event and reset at each ShowAd; once the ad closes, it decides
	/// between the reward path and the cancel path.
	/// </summary>
	private bool _shouldBeRewarded;


	public enum AdPurpose
	{
		ChestSpeedUp,
		ReviveCharacter,
	}

    public static AdWrapper Instance
    {
        get { return _instance; }
    }

	/// <summary>
	/// Returns false without touching the counters when AdManager reports no ads; otherwise the
	/// daily reset runs before the cap check, so the first query of a new day sees zeroed counts.
	/// </summary>
	public bool IsAdAvailable(AdPurpose pPurpose)
	{
		bool adsAvailable = AdManager.Instance.GetAdsAvailable();

		if(adsAvailable)
		{
			// Generated strings never zero-pad the month or day, so the fallback value never
			// equals today and the first run always resets.
			if(GetCurrentDateString() != PlayerPrefs.GetString(AD_COUNT_DAY,"1999-01-01"))
			{
				Debug.Log("ResetDone!");
				ResetAdWatchedCount();
				PlayerPrefs.SetString(AD_COUNT_DAY,GetCurrentDateString());

			}

			// GetInt returns 0 for a key that was never written, so a fresh install starts under
			// both caps.
			if(pPurpose == AdPurpose.ChestSpeedUp && PlayerPrefs.GetInt(SPEED_UP_AD_COUNT) > MAX_SPEED_UP_COUNT)
			{
				Debug.Log("Speed UP OVER!");
				adsAvailable = false;
			}

			if(pPurpose == AdPurpose.ReviveCharacter && PlayerPrefs.GetInt(REVIVE_AD_COUNT) > MAX_REVIVE_AD_COUNT)
			{
				Debug.Log("REVIVE AD OVER!");
				adsAvailable = false;
			}
		}
		return adsAvailable;
		
	}

	private void ResetAdWatchedCount()
	{
		PlayerPrefs.SetInt(REVIVE_AD_COUNT,0);
		PlayerPrefs.SetInt(SPEED_UP_AD_COUNT,0);
	}

	/// <summary>
	/// Built from local time as year-month-day without padding, so the day boundary follows the
	/// device clock and time zone.
	/// </summary>
	private string GetCurrentDateString()
	{
		int year = DateTime.Now.Year;
		int month = DateTime.Now.Month;
		int day = DateTime.Now.Day;
		string formatText = "{0}-{1}-{2}";
		return String.Format(formatText,year,month,day);
	}


	/// <summary>
	/// Keeps one instance alive across scene loads; a duplicate destroys its own object and returns
	/// before it wires the button or adds a second Timer.
	/// </summary>
	private void Awake()
	{
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        _cancelAdButton.onClick.AddListener(OnCancelAdButtonPressed);
        _timer = gameObject.AddComponent<Timer>();

    }

    public void OnCancelAdButtonPressed()
    {
        Hide();
        AudioManager.Instance.PlayAudio(AudioTracks.PopupButton, false, false, 1.0f, 1.0f);
        if (_onCancelAdButtonPressed != null)
        {
            _onCancelAdButtonPressed();
        }
    }

    public void Enter()
    {
        _onAdWatchedCompletely = null;
        _onCancelAdButtonPressed = null;
    }

    /// <summary>
    /// The purpose counter is raised when the ad is requested, so a show that fails or is closed
    /// early still counts toward the daily cap.
    /// </summary>
    public void ShowAd(AdLengthType pAdLength, Action pOnAdWatchedCompletely, AdPurpose pPurpose, Action pOnCancelAdButtonPressed = null)
    {
		AudioManager.Instance.Mute(true);

        Enter();
		_shouldBeRewarded = false;
		Debug.Log("_shouldBeRewarded:" + _shouldBeRewarded);
      
        AdWatchedCompletely = pOnAdWatchedCompletely;
        CancelAdButtonPressed = pOnCancelAdButtonPressed;

		ManageAdPurpose(pPurpose);

		// Plain assignment replaces any handlers an earlier request left on AdManager, so only
		// this request's handlers receive events.
		AdManager.Instance.ExternalRewardedVideoAdRewardedEvent = WatchedAdCompletely;
		AdManager.Instance.ExternalRewardedVideoAdShowFailedEvent = OnVideoRewardError;
		AdManager.Instance.ExternalRewardedVideoAdClosedEvent = ForwardToCorrespondingCallback;
		// Both the open event and the start event hide the loading screen, so whichever arrives
		// first removes it.
		AdManager.Instance.ExternalRewardedVideoAdOpenedEvent = CloseLoadingController;
		AdManager.Instance.ExternalRewardedVideoAdStartedEvent = CloseLoadingController;


		LoadingController.Instance.ShowLoadingScreen(LocalizationManager.Instance.GetTranslation("PROCESSING_AD_REQUEST_LOADING"));
		AdManager.Instance.ShowAd();
    }

	private void CloseLoadingController()
	{
		LoadingController.Instance.HideLoadingScreen();
	}

	private void ManageAdPurpose(AdPurpose pPurpose)
	{
		if(pPurpose == AdPurpose.ChestSpeedUp)
		{
			int speedUpCount = PlayerPrefs.GetInt(SPEED_UP_AD_COUNT);
			PlayerPrefs.SetInt(SPEED_UP_AD_COUNT,speedUpCount + 1);
			Debug.Log("ADCOUNT CHEST SPEED UP:" + (speedUpCount + 1));
		}

		if(pPurpose == AdPurpose.ReviveCharacter)
		{
			int reviveUpCount = PlayerPrefs.GetInt(REVIVE_AD_COUNT);
			PlayerPrefs.SetInt(REVIVE_AD_COUNT,reviveUpCount + 1);
			Debug.Log("ADCOUNT CHEST REVIVE:" + (reviveUpCount + 1));
		}

	}


	/// <summary>
	/// A failed show is routed like a close: with the flag unset, it goes through the one-second
	/// wait and ends in the cancel callback.
	/// </summary>
	private void OnVideoRewardError(IronSourceError pError)
	{
		Debug.Log("ERROR ON IRONSOURCE " + pError.getDescription() + ". CODE: " + pError.getErrorCode().ToString());
		ForwardToCorrespondingCallback();
	}

	private void WatchedAdCompletely()
	{
		_shouldBeRewarded = true;
		Debug.Log("_shouldBeRewarded:" + _shouldBeRewarded);


	}

	/// <summary>
	/// If the reward has already arrived, the reward callback runs at once; otherwise the close may
	/// have come before the reward event, so WaitForCallbacks makes the choice later.
	/// </summary>
	private void ForwardToCorrespondingCallback()
	{
		if(_shouldBeRewarded)
		{
			AudioManager.Instance.Mute(false);
			AdWatchedCompletely();
			Debug.Log("AdWatchedCompletely");
			AdManager.Instance.ClearCallbacks();
			LoadingController.Instance.HideLoadingScreen();
		}
		else
		{

			StartCoroutine(WaitForCallbacks());

		}

	}

	/// <summary>
	/// After one second it reads the flag again, runs the matching callback, then clears both
	/// callbacks and AdManager's handlers so a late event cannot run them a second time.
	/// </summary>
	private IEnumerator WaitForCallbacks()
	{
		yield return new WaitForSeconds(1.0f);
		AudioManager.Instance.Mute(false);

		Debug.Log("_shouldBeRewarded:" + _shouldBeRewarded);

		if(_shouldBeRewarded)
		{
			if(AdWatchedCompletely != null)
			{
				AdWatchedCompletely();
			}
			Debug.Log("AdWatchedCompletely");
		}
		else
		{
			if(CancelAdButtonPressed != null)
			{
				CancelAdButtonPressed();
			}
			Debug.Log("CancelAdButtonPressed");
		}

		AdWatchedCompletely = null;
		CancelAdButtonPressed = null;
		LoadingController.Instance.HideLoadingScreen();
		AdManager.Instance.ClearCallbacks();
	}

    private void RestoreOrientation()
    {
    }

    private void Update()
    {
        if (_timing)
        {
            // Fraction of time left: with a 20-second total and 5 seconds elapsed, the fill is
            // 15/20 = 0.75 and the label shows 15.
            _timeLeftFillImage.fillAmount = (_timer.TimerTotalDuration - _timer.TimerCurrentDuration) /
                                            _timer.TimerTotalDuration;
            _timeLeftText.text = Mathf.RoundToInt(_timer.TimerTotalDuration - _timer.TimerCurrentDuration).ToString();
        }
    }

    private void SetTimer(float pTime)
    {
        _timing = true;
        _timer.StartTiming(pTime, true, TimerEnded);
    }

    public void OnAdWatchedCompletely()
    {
        //Actions to do when the watching of an advert is completed.
        Hide();
        if (_onAdWatchedCompletely != null)
        {
            _onAdWatchedCompletely();
        }
    }

    private bool TimerEnded()
    {
        OnAdWatchedCompletely();

        return true;
    }

    public void Hide()
    {
        _timer.Stop();
    }
}
