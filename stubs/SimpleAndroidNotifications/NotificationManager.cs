// Stand-in for the Simple Android Notifications plug-in (Assets.SimpleAndroidNotifications), not available here: notifications are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Clock
    }

    public enum NotificationExecuteMode
    {
        Inexact
    }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public int[] Vibration;
        public bool Light;
        public int LightOnMs;
        public int LightOffMs;
        public Color LightColor;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        public NotificationExecuteMode ExecuteMode;
        public string CallbackData;
    }

    // What the app was opened from: the notification's id and its callback data.
    public class NotificationCallback
    {
        public int Id;
        public string Data;
    }

    public static class NotificationManager
    {
        // The scheduled notifications, newest last; a new one replaces a scheduled one with the same id.
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        // Set by the host's `notification ID` command to open the app "from" a pending notification.
        public static NotificationCallback Callback { get; set; }

        public static int SendCustom(NotificationParams notificationParams)
        {
            Scheduled.RemoveAll(n => n.Id == notificationParams.Id);
            Scheduled.Add(notificationParams);
            Debug.Log("[Notifications stand-in] scheduled " + notificationParams.Id + " \"" + notificationParams.Title + "\" in " + (int)notificationParams.Delay.TotalSeconds + " s");
            return notificationParams.Id;
        }

        public static void Cancel(int id)
        {
            Debug.Log("[Notifications stand-in] cancelled " + id);
            Scheduled.RemoveAll(n => n.Id == id);
        }

        public static NotificationCallback GetNotificationCallback()
        {
            return Callback;
        }
    }
}
