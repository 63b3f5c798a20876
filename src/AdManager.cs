/*
 * Wraps the IronSource SDK as a scene-persistent singleton that initializes rewarded-video ads,
 * shows them, and relays the SDK's rewarded-video callbacks to game code. Start initializes the
 * SDK and hooks the private handlers onto IronSourceEvents. Each handler logs, then invokes the
 * matching public External* delegate when one is assigned. Callers set those delegates, call
 * ShowAd, and can wipe them all with ClearCallbacks.
 */
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to reach Awake, so Instance returns null if it is read before
	/// then.
	/// </summary>
	private static AdManager _instance;

	public const string ANDROID_APP_KEY = "ANDROID_APP_KEY_PLACEHOLDER";
	public const string IOS_APP_KEY = "IOS_APP_KEY_PLACEHOLDER";

	public static AdManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Awake()
	{
		// Only the first AdManager survives scene loads; any later copy destroys its own
		// GameObject, leaving a single owner of the SDK callbacks.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		} else
		{
			Destroy(this.gameObject);
			return;
		}
	}

	private void Start()
	{
		InitializeAds();
		SetupVideoVisualizationEvents();
	}

	public void InitializeAds()
	{
		string appKey = string.Empty;

		appKey = ANDROID_APP_KEY;
		

		IronSource.Agent.init(appKey);
		IronSource.Agent.shouldTrackNetworkState(true);
	}


	/// <summary>
	/// These are public delegate fields rather than events, so any caller can replace all other
	/// listeners by assigning with = or invoke them directly. Each stays null until assigned.
	/// </summary>
	public System.Action ExternalRewardedVideoAdOpenedEvent;
	public System.Action ExternalRewardedVideoAdClosedEvent;
	public System.Action<bool> ExternalRewardedVideoAvailabilityChangedEvent;
	public System.Action ExternalRewardedVideoAdStartedEvent;
	public System.Action ExternalRewardedVideoAdEndedEvent;
	public System.Action ExternalRewardedVideoAdRewardedEvent;
	public System.Action<IronSourceError> ExternalRewardedVideoAdShowFailedEvent;


    /// <summary>
    /// Each handler is removed before it is added, so there is exactly one subscription per handler
    /// even though this runs at Start and again on every ShowAd. Removing a handler that is not
    /// attached does nothing.
    /// </summary>
    private void SetupVideoVisualizationEvents()
    {
		IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent -= RewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent -= RewardedVideoAdEndedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;

		IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
	}

	public bool GetAdsAvailable()
	{
		return IronSource.Agent.isRewardedVideoAvailable();
	}

	public void ShowAd()
	{
		// Re-hooks the handlers before showing, so this video's callbacks reach this instance.
		SetupVideoVisualizationEvents();

		IronSource.Agent.showRewardedVideo();
	}

    private void RewardedVideoAdShowFailedEvent(IronSourceError obj)
    {
		Debug.Log("RewardedVideoAdShowFailedEvent");
		// The null check skips forwarding when no game code has assigned a listener, avoiding a
		// NullReferenceException.
		if (ExternalRewardedVideoAdShowFailedEvent != null)
		{
			ExternalRewardedVideoAdShowFailedEvent(obj);
		}
	}

    /// <summary>
    /// The placement argument is dropped, so listeners only learn that a reward was granted.
    /// </summary>
    private void RewardedVideoAdRewardedEvent(IronSourcePlacement obj)
    {
		Debug.Log("RewardedVideoAdRewardedEvent");
		if (ExternalRewardedVideoAdRewardedEvent != null)
		{
			ExternalRewardedVideoAdRewardedEvent();
		}
	}

	private void RewardedVideoAdEndedEvent()
    {
		Debug.Log("RewardedVideoAdEndedEvent");
		if (ExternalRewardedVideoAdEndedEvent != null)
		{
			ExternalRewardedVideoAdEndedEvent();
		}
	}

    private void RewardedVideoAdStartedEvent()
    {
		Debug.Log("RewardedVideoAdStartedEvent");
		if (ExternalRewardedVideoAdStartedEvent != null)
		{
			ExternalRewardedVideoAdStartedEvent();
		}
	}

    private void RewardedVideoAvailabilityChangedEvent(bool obj)
    {
		Debug.Log("RewardedVideoAvailabilityChangedEvent");
		if (ExternalRewardedVideoAvailabilityChangedEvent != null)
		{
			ExternalRewardedVideoAvailabilityChangedEvent(obj);
		}
	}

    private void RewardedVideoAdClosedEvent()
    {
		Debug.Log("RewardedVideoAdClosedEvent");
		if (ExternalRewardedVideoAdClosedEvent != null)
		{
			ExternalRewardedVideoAdClosedEvent();
		}
	}

    private void RewardedVideoAdOpenedEvent()
    {
		Debug.Log("RewardedVideoAdOpenedEvent");
		if (ExternalRewardedVideoAdOpenedEvent != null)
		{
			ExternalRewardedVideoAdOpenedEvent();
		}
	}

	/// <summary>
	/// Drops every external listener, including ones other callers assigned; the SDK handlers stay
	/// attached and keep logging.
	/// </summary>
	public void ClearCallbacks()
    {
		Debug.Log("ClearCallbacks");
		ExternalRewardedVideoAdOpenedEvent = null;
		ExternalRewardedVideoAdClosedEvent = null;
		ExternalRewardedVideoAvailabilityChangedEvent = null;
		ExternalRewardedVideoAdStartedEvent = null;
		ExternalRewardedVideoAdEndedEvent = null;
		ExternalRewardedVideoAdRewardedEvent = null;
		ExternalRewardedVideoAdShowFailedEvent = null;
	}

    /// <summary>
    /// Unity calls this on both pause and resume, and the flag is passed to the SDK unchanged.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
		Debug.Log("OnApplicationPause = " + isPaused);
		IronSource.Agent.onApplicationPause(isPaused);
    }
}
