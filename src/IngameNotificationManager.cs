/*
 * Plays in-game notification banners, with one Animator for each notification type, picked by the
 * enum's integer value. Showing a banner first resets every active animator and then fires the
 * enter trigger on the chosen one. When an animator's event delegate reports that its exit has
 * finished, the HUD is shown again. Start keeps a single instance behind the static accessor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IngameNotificationManager : MonoBehaviour
{
    /// <summary>
    /// Each value's integer is the index into _notificationAnimators, so the serialized array must
    /// list the animators in this order; for example, ShieldPowerup (4) selects the fifth entry.
    /// </summary>
    public enum NotificationType
    {
        RecordBeaten,
        MissionOpen,
        CoinPowerup,
        FreezePowerup,
        ShieldPowerup,
        BoostPowerUp,
        CubezillaPowerUp
    }

    private const string RESET_TRIGGER = "Reset";
    private const string ENTER_TRIGGER = "Enter";

    [SerializeField]
    private Animator[] _notificationAnimators;

    private static IngameNotificationManager _instance;
    public static IngameNotificationManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        for (int i = 0; i < _notificationAnimators.Length; i++)
        {
            _notificationAnimators[i].gameObject.SetActive(true);
            AnimationEventDelegate eventDelegate = _notificationAnimators[i].GetComponent<AnimationEventDelegate>();
            if (eventDelegate != null)
            {
                eventDelegate.OnExitCompleted += OnNotificationExit;
            }
        }
    }

    // Use this for initialization
    void Start () 
    {
	    if(_instance == null)
        {
            _instance = this;
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
	}

    private void ResetAnimators()
    {
        for (int i = 0; i < _notificationAnimators.Length; i++)
        {
            if(_notificationAnimators[i].isActiveAndEnabled)
                _notificationAnimators[i].SetTrigger(RESET_TRIGGER);
        }
    }

    public void ShowNotification(NotificationType pNotificationType)
    {
        ResetAnimators();
        _notificationAnimators[((int)pNotificationType)].SetTrigger(ENTER_TRIGGER);
    }

    public void OnNotificationExit()
    {
        HudController.Show(true);
    }
}
