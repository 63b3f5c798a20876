using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// The game's clock. PullServerTime asks the backend for its time and keeps the difference to the
/// device clock, so timers cannot be skipped by changing the device time. GetGameTime is the local
/// time corrected by that difference; until a pull succeeds it is the plain device time and
/// IsOnlineClockAvailable is false.
/// </summary>
public class GameClock : MonoBehaviour
{
    private static GameClock _instance;

    private bool _onlineClockAvailable;
    private TimeSpan _serverOffset = TimeSpan.Zero;

    /// <summary>
    /// Created on first use when no scene holds one, like PoolManager.
    /// </summary>
    public static GameClock Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("GameClock").AddComponent<GameClock>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null || _instance == this)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PullServerTime(Action<bool> pOnServerTimeReturned)
    {
        PelratraBackEndManager.GetTimeServer(
            pResult => OnServerTimeReturned(pResult, pOnServerTimeReturned),
            pError => OnServerTimeError(pError, pOnServerTimeReturned));
    }

    public DateTime GetGameTime()
    {
        return DateTime.Now + _serverOffset;
    }

    public bool IsOnlineClockAvailable()
    {
        return _onlineClockAvailable;
    }

    /// <summary>
    /// The backend answers in UTC. Revival and workbench timers that started while the clock was
    /// offline get their start time now.
    /// </summary>
    private void OnServerTimeReturned(GetTimeResult pResult, Action<bool> pCallback)
    {
        DateTime serverTime = pResult.Time.Kind == DateTimeKind.Local ? pResult.Time.ToUniversalTime() : pResult.Time;
        _serverOffset = serverTime - DateTime.UtcNow;
        _onlineClockAvailable = true;

        if (GameData.currentGameData != null)
        {
            GameData.currentGameData.AssignStartTimeToAllPendingLifesData();
        }

        if (pCallback != null)
        {
            pCallback(true);
        }
    }

    // A failed pull keeps any earlier offset and availability.
    private void OnServerTimeError(PlayFabError pError, Action<bool> pCallback)
    {
        Debug.LogWarning("Could not get the server time: " + (pError != null ? pError.ErrorMessage : string.Empty));

        if (pCallback != null)
        {
            pCallback(false);
        }
    }
}
