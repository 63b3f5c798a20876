// Stand-in for the ironSource ads SDK (IronSource, IronSourceEvents, IronSourceError, IronSourcePlacement; not available here): a rewarded video is always available and completes on the next frame.
using System;
using System.Collections;
using UnityEngine;

public class IronSource
{
	public const string DefaultPlacementName = "DefaultRewardedVideo";

	static IronSource _agent;

	public static IronSource Agent
	{
		get
		{
			if (_agent == null)
				_agent = new IronSource();
			return _agent;
		}
	}

	/// <summary>
	/// Only logs here; the SDK starts its native layer and begins loading ads.
	/// </summary>
	public void init(string appKey)
	{
		Debug.Log("[ironSource stand-in] init " + appKey);
	}

	public void shouldTrackNetworkState(bool track)
	{
	}

	/// <summary>
	/// Always true here; the SDK answers true only while a rewarded video is loaded.
	/// </summary>
	public bool isRewardedVideoAvailable()
	{
		return true;
	}

	public void showRewardedVideo()
	{
		showRewardedVideo(DefaultPlacementName);
	}

	// Raises the callbacks in the order the SDK sends them for a video watched to its end, on the next frame: the SDK
	// reports after showRewardedVideo has returned.
	public void showRewardedVideo(string placementName)
	{
		GameObject video = new GameObject("IronSourceVideo");
		UnityEngine.Object.DontDestroyOnLoad(video);
		video.AddComponent<VideoPlayback>().StartCoroutine(Play(video, placementName));
	}

	static IEnumerator Play(GameObject pVideo, string pPlacementName)
	{
		yield return null;
		UnityEngine.Object.Destroy(pVideo);
		IronSourceEvents.RaiseRewardedVideoAdOpened();
		IronSourceEvents.RaiseRewardedVideoAdStarted();
		// The reward is fixed at 1 "Reward" here, not the reward set for the placement.
		IronSourceEvents.RaiseRewardedVideoAdRewarded(new IronSourcePlacement(pPlacementName, "Reward", 1));
		IronSourceEvents.RaiseRewardedVideoAdEnded();
		IronSourceEvents.RaiseRewardedVideoAdClosed();
	}

	class VideoPlayback : MonoBehaviour { }

	public void onApplicationPause(bool isPaused)
	{
	}
}

public static class IronSourceEvents
{
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	/// <summary>
	/// Never raised here, like the show-failed event below, since a video is always shown.
	/// </summary>
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action onRewardedVideoAdEndedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

	internal static void RaiseRewardedVideoAdOpened()
	{
		if (onRewardedVideoAdOpenedEvent != null)
			onRewardedVideoAdOpenedEvent();
	}

	internal static void RaiseRewardedVideoAdStarted()
	{
		if (onRewardedVideoAdStartedEvent != null)
			onRewardedVideoAdStartedEvent();
	}

	internal static void RaiseRewardedVideoAdRewarded(IronSourcePlacement pPlacement)
	{
		if (onRewardedVideoAdRewardedEvent != null)
			onRewardedVideoAdRewardedEvent(pPlacement);
	}

	internal static void RaiseRewardedVideoAdEnded()
	{
		if (onRewardedVideoAdEndedEvent != null)
			onRewardedVideoAdEndedEvent();
	}

	internal static void RaiseRewardedVideoAdClosed()
	{
		if (onRewardedVideoAdClosedEvent != null)
			onRewardedVideoAdClosedEvent();
	}
}

public class IronSourceError
{
	readonly int _code;
	readonly string _description;

	public IronSourceError(int errorCode, string errorDescription)
	{
		_code = errorCode;
		_description = errorDescription;
	}

	public int getErrorCode()
	{
		return _code;
	}

	public string getDescription()
	{
		return _description;
	}
}

public class IronSourcePlacement
{
	readonly string _placementName;
	readonly string _rewardName;
	readonly int _rewardAmount;

	public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
	{
		_placementName = placementName;
		_rewardName = rewardName;
		_rewardAmount = rewardAmount;
	}

	public string getPlacementName()
	{
		return _placementName;
	}

	public string getRewardName()
	{
		return _rewardName;
	}

	public int getRewardAmount()
	{
		return _rewardAmount;
	}
}
