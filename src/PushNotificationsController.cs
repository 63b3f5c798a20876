/*
 * Lazily creates one scene component that asks the user for push-notification consent, subscribes
 * to Firebase messaging events and registers the received device token with PlayFab as an Android
 * device. A caller passes a bool callback to RegisterForNotifications, which is kept in one shared
 * field. That callback is then answered with true or false by whichever path ends the request: the
 * editor shortcut, an existing registration, user refusal, PlayFab success or PlayFab error. A
 * successful registration saves the token and flags through SaveLoadManager.
 * RegisterForNotifications must run first, since the other paths invoke the stored callback.
 */
using System;
using System.Diagnostics;
using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;

using Firebase;
using Firebase.Messaging;

public class PushNotificationsController : MonoBehaviour
{
    static PushNotificationsController _instance;
    const float REGISTRATION_WAIT_TIME = 120f;  

    public static PushNotificationsController Instance
    {
        get
        {
            // The component is created on first access, on a new GameObject with no parent. Later
            // accesses return the same component while it exists.
            if (_instance == null)
            {
                GameObject pushNotiObject = new GameObject();
                pushNotiObject.transform.parent = null;
                _instance = pushNotiObject.AddComponent<PushNotificationsController>();
            }

            return _instance;
        }
    }
    string notificationToken;

    bool _registering = false;
    float _endTime;

    System.Action<bool> _onRegisterForPushNotifications;

    /// <summary>
    /// Firebase raises this after OnUserAgreedToRegister subscribes. RegisterNativeNotications is
    /// set before PlayFab answers, so later requests skip the consent prompt even if the PlayFab
    /// call fails.
    /// </summary>
    public void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
    {
        GameData.currentGameData.RegisterNativeNotications = true;
        UnityEngine.Debug.Log("Received Registration Token: " + token.Token);
        notificationToken = token.Token;

        AndroidDevicePushNotificationRegistrationRequest registration = new AndroidDevicePushNotificationRegistrationRequest();
        registration.DeviceToken = notificationToken;
        PlayFabClientAPI.AndroidDevicePushNotificationRegistration(registration,
                                                                    OnAndroidPushNotificationRegistration,
                                                                    OnPlayfabError);
    }

    void OnAndroidPushNotificationRegistration(AndroidDevicePushNotificationRegistrationResult pResult)
    {
        GameData.currentGameData.RegisteredForPlayfabNotification = true;
        GameData.currentGameData.NotificationsDeviceToken = notificationToken;
        SaveLoadManager.Save();

        // Success is reported, then the callback is cleared, so a repeated response cannot report
        // twice.
        if (_onRegisterForPushNotifications != null)
        {
            _onRegisterForPushNotifications(true);
            _onRegisterForPushNotifications = null;
        }
        UnityEngine.Debug.Log("Registration Success");
    }

    void OnIOSPushNotificationRegistrations(RegisterForIOSPushNotificationResult pResult)
    {
        GameData.currentGameData.NotificationsDeviceToken = notificationToken;
        GameData.currentGameData.RegisteredForPlayfabNotification = true;
        SaveLoadManager.Save();

        if (_onRegisterForPushNotifications != null)
        {
            _onRegisterForPushNotifications(true);
            _onRegisterForPushNotifications = null;
        }

        UnityEngine.Debug.Log("Registration Success");
    }

    /// <summary>
    /// Only failure is reported; game data stays unchanged, so RegisteredForPlayfabNotification
    /// stays false and a later request subscribes again without prompting.
    /// </summary>
    void OnPlayfabError(PlayFabError pError)
    {
        if (_onRegisterForPushNotifications != null)
        {
            _onRegisterForPushNotifications(false);
            _onRegisterForPushNotifications = null;
        }
    }

    public void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e)
    {
        NotificationPopup.Instance.ShowOkPopUp("Received a new message from: " + e.Message.From, Monetization.NotificationImageType.None);
        UnityEngine.Debug.Log("Received a new message from: " + e.Message.From);
    }

    public void RegisterForNotifications(System.Action<bool> pOnRegisterForPushNotifications, string pMessage = "")
    {
        UnityEngine.Debug.Log("--- RegisterForNotifications ----");

        // This replaces any pending callback, so only the latest caller hears the result.
        _onRegisterForPushNotifications = pOnRegisterForPushNotifications;
        if (!Application.isEditor)
        {
            if (!GameData.currentGameData.RegisterNativeNotications)
            {
                NotificationPopup.Instance.ShowYesNoPopUp(pMessage, Monetization.NotificationImageType.AlertIcon, true, OnUserAgreedToRegister, OnUserDeniedToRegister);
            }
            else
            {
                UnityEngine.Debug.Log("Already registered");
                // Consent was given earlier, so success is reported if PlayFab already holds the
                // token. Otherwise the code subscribes again to obtain a fresh token.
                if (GameData.currentGameData.RegisteredForPlayfabNotification)
                    _onRegisterForPushNotifications(true);
                else
                    OnUserAgreedToRegister();
            }
        }
        else
        {
            _onRegisterForPushNotifications(true); // editer testing
        }
    }

    public void OnUserAgreedToRegister()
    {
        UnityEngine.Debug.Log("--- Registering for callbacks ----");
        // Registration continues in OnTokenReceived once Firebase raises TokenReceived.
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    /// <summary>
    /// Both refusal paths report false without changing game data, so the next request shows the
    /// prompt again.
    /// </summary>
    public void OnUserDeniedToRegister()
    {
        _onRegisterForPushNotifications(false);
    }

    public void OnUserDeniedAndPreferNotToBeAskedAgain()
    {
        _onRegisterForPushNotifications(false);
    }


    void Update()
    {
    }
}
