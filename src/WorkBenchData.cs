/*
 * Holds the saved state of one workbench: which character is crafting, when it started, and
 * whether it was sped up or its reward is due. The end time is the start time plus the character's
 * craft time, so speed-ups and AlmostFinish work by moving the start time back. A local
 * notification keyed by the workbench's list position is scheduled when work starts, rescheduled
 * on speed-up and cancelled when the reward becomes due.
 */
using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;

[System.Serializable]
public class WorkBenchData : IProgressInterface
{
    private bool _isBusy;
    private string _characterId;
    private DateTime _startTime;
    private DateTime _startTimeSpedUp;
    private bool _isUnlocked;
    private bool _displayReward;
    private bool _spedUp;
    private int _secondsToEndSpedUp;
    private bool _pendingToAssignStartTime;

    private int _speedMultiplier = 2;
    public bool PendingToAssignReviveStartTime
    {
        get { return _pendingToAssignStartTime; }
    }

    /// <summary>
    /// this method is only used by the Chest that was bought
    /// before the clock was available, so that might not be available
    /// at that time: If the clock is not available we postpone the start time
    /// until we reconnect to the clock
    /// </summary>
    public void AssignPendingStartTime(DateTime pTime)
    {
        _startTime = pTime;
        _pendingToAssignStartTime = false;
    }

    public bool IsBusy
    {
        get
        {
            return _isBusy;
        }
    }

    public DateTime StartTime
    {
        get
        {
            return _startTime;
        }
    }

    public bool DisplayReward
    {
        get
        {
            return _displayReward;
        }

        set
        {
            // Cancels only on a change from false to true, so setting true again does nothing
            // extra.
            if (_displayReward == false && value == true)
            {
                DisableNotification();
            }
            _displayReward = value;
        }
    }

    public bool IsUnlocked
    {
        get
        {
            return _isUnlocked;
        }

        set
        {
            _isUnlocked = value;
        }
    }

    public bool IsFull
    {
        // A workbench holds one character at a time, so it is full exactly while busy.
        get
        {
            return IsBusy;
        }
    }

    public WorkBenchData()
    {
        _isBusy = false;
        _characterId = string.Empty;
    }

    public string CurrentCharacter
    {
        get
        {
            return _characterId;
        }
    }

    public bool IsReady()
    {
        // Without an assigned start time the end time is not known, so it reports not ready.
        if(_pendingToAssignStartTime)
        {
            return false;
        }

        if (_displayReward && IsBusy)
        {
            return true;
        }
        else if (EndTime < GameClock.Instance.GetGameTime() && IsBusy)
        {
            return true;
        }
       
        return false;
    }

    /// <summary>
    /// Negative once the end time has passed.
    /// </summary>
    public TimeSpan TimeLeft
    {
        get
        {
            return (EndTime - GameClock.Instance.GetGameTime());
        }
    }

    public bool SpedUp
    {
        get
        {
            return _spedUp;
        }
    }

    public int SpeedMultiplier
    {
        get
        {
            return _speedMultiplier;
        }
    }

    public DateTime EndTime
    {
        get
        {
            DateTime t_endTime = new DateTime();

            // Example: a start of 10:00:00 and a craft time of 600 s give an end of 10:10:00.
            t_endTime = _startTime.AddSeconds(CharactersDataSet.Instance.GetCharacterCraftTime(_characterId));
         
            return t_endTime;
        }
    }

    public float CurrentProgress
    {
        get
        {
            return 0;
        }
    }

    public float GetProgress()
    {
        return CurrentProgress;
    }

    public double Pending()
    {
        // Returns remaining minutes: 90 seconds left give 1.5.
        double t_seconds = TimeLeft.TotalMinutes;
        return t_seconds;
    }

    public void Clear()
    {
        // Start time, unlock state and the pending flag are not touched.
        _characterId = string.Empty;
        _isBusy = false;
        _displayReward = false;
        _spedUp = false;
    }

    public void StartWorking(string pCharacterId)
    {
        // Offline, the start time is left for AssignPendingStartTime and IsReady reports false
        // until then.
        if (GameClock.Instance.IsOnlineClockAvailable())
        {
            _startTime = GameClock.Instance.GetGameTime();
        }
        else
        {
            _pendingToAssignStartTime = true;
        }
        _characterId = pCharacterId;       
        _isBusy = true;
        // The notification is scheduled with the full craft time from now, even when the start
        // time is pending.
        CreateNotification(CharactersDataSet.Instance.GetCharacterCraftTime(_characterId));
        WorkShopMenuState.pendingNotificationRequest = true;
    }

    public void SpeedUp()
    {
        if (_spedUp == false)
        {
            DateTime t_endTime = EndTime;

            _spedUp = true;
            _startTimeSpedUp = GameClock.Instance.GetGameTime();
            TimeSpan t_nextTimeSpan = t_endTime - _startTimeSpedUp;

            // Example with multiplier 2: 601 s left floors to 601, integer division gives 300;
            // moving the start 300 s back leaves 301 s, and the notification fires after 300 s.
            _secondsToEndSpedUp = Mathf.FloorToInt((float)t_nextTimeSpan.TotalSeconds) / _speedMultiplier;

            _startTime -= new TimeSpan(0, 0, 0, _secondsToEndSpedUp, 0);
        
            DisableNotification();
            CreateNotification(_secondsToEndSpedUp);
        }
    }

    public void AlmostFinish()
    {
        // Shifts the start so 30 s remain: with 500 s left the start moves 470 s back.
        _startTime = _startTime.AddSeconds(-TimeLeft.TotalSeconds + 30);
    }

    public void AwardCraftedItem()
    {
        _displayReward = true;
    }

    private void CreateNotification(double pSecondsOffset)
    {
        string t_title = LocalizationManager.Instance.GetTranslation("POP_NOTIFICATION_TITLE");
        string t_message = LocalizationManager.Instance.GetTranslation("CHEST_POP_NOTIFICATION_MESSAGE");

        NotificationParams t_params = new NotificationParams
        {
            Id = GetWorkbenchId(),
            Delay = TimeSpan.FromSeconds(pSecondsOffset),
            Title = t_title,
            Message = t_message,
            Ticker = "Ticker",
            Sound = true,
            Vibrate = true,
            Vibration = new[] { 500, 500, 500, 500, 500, 500 },
            Light = true,
            LightOnMs = 1000,
            LightOffMs = 1000,
            LightColor = Color.red,
            SmallIcon = NotificationIcon.Clock,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "app_icon",
            ExecuteMode = NotificationExecuteMode.Inexact,
            CallbackData = "notification created at " + DateTime.Now
        };

        NotificationManager.SendCustom(t_params);
    }

    private void DisableNotification()
    {
        NotificationManager.Cancel(GetWorkbenchId());
    }


    /// <summary>
    /// The notification id is this object's position in the saved workbench list, compared by
    /// reference, e.g. the third workbench gets 2; it stays -1 if the object is not in the list.
    /// </summary>
    private int GetWorkbenchId()
    {
        int index = -1;
        foreach(WorkBenchData t_workBenchData in GameData.currentGameData.Workbenches)
        {
            if(t_workBenchData == this)
            {
                index = GameData.currentGameData.Workbenches.IndexOf(t_workBenchData);
            }
        }

        return index;
    }
}
