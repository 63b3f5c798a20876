/*
 * Persistent singleton that shows queued in-game notifications one at a time through an animator.
 * Show queues an item with its type, text and duration. Each frame, Update dequeues the next item
 * only when the animator's "In" bool is false and its base layer is in a state tagged "Out". It
 * then fills the text, takes the type's icon and sound from the serialized metadata list, sets
 * "In", and starts a coroutine that clears "In" after the item's time. Hide and Exit clear "In" at
 * once, which lets the next item through once the out state is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rays;
using System;

namespace Notifications
{

    /// <summary>
    /// A queued request; time is how many seconds the notification stays in before Exit is called.
    /// </summary>
    class NotificationItem
    {
        public float time;
        public NotificationType notificationType;
        public string description;

        public NotificationItem(float pTime, NotificationType pNotificationType, string pDescription)
        {
            time = pTime;
            notificationType = pNotificationType;
            description = pDescription;
        }
    }

    /// <summary>
    /// Per-type look and sound, found by GetNotificationData through a linear search on type. If a
    /// type is listed twice, the first entry wins.
    /// </summary>
    [Serializable]
    public class NotificationData
    {
        public NotificationType type;
        public Sprite image;
        public AudioTracks soundEffect;
    }

    public class NotificationManager : MonoBehaviour
    {

        const string ACTIVE_BOOL = "In";
        const string RESET = "Reset";
        private static NotificationManager _instance;

        [SerializeField]
        private Animator _animatorController;

        [SerializeField]
        private Text _descriptionText;
        [SerializeField]
        private Image _icon;

        [SerializeField]
        private List<NotificationData> _notificationsMetadata = new List<NotificationData>();

        private NotificationItem _currentNotification;

        [SerializeField]
        private Canvas _canvas;

        private Queue<NotificationItem> _pendingNotificationss = new Queue<NotificationItem>();

        void Awake()
        {
            // The first instance is kept, and later copies destroy themselves before replacing
            // _instance.
            if (_instance != null && _instance != this)
            {
                DestroyImmediate(this.gameObject);
                return;
            }

            _instance = this;

            // The animator's object is switched on once here. After that, whether a notification
            // shows depends on the "In" bool, not on activation.
            _animatorController.gameObject.SetActive(true);

            DontDestroyOnLoad(this.gameObject);
        }

        public static void Show(NotificationType pNotificationType, string pDescription, float pTime = 3f)
        {
            if (_instance != null)
                _instance.Enter(pNotificationType, pDescription, pTime);
        }

        public static void Hide()
        {
            if (_instance != null)
                _instance.Exit();
        }

        public void Enter(NotificationType pNotificationType, string pDescription, float pTime = 2f)
        {
            // This only enqueues; the item appears on a later Update once IsFree holds. Called
            // directly, the default duration is 2 s, while Show passes its own default of 3 s.
            _pendingNotificationss.Enqueue(new NotificationItem(pTime, pNotificationType, pDescription));
        }

        void Update()
        {
            if (_pendingNotificationss.Count > 0)
            {
                if(IsFree())
                {
                    NotificationItem _currentNotification = _pendingNotificationss.Dequeue();
                    _descriptionText.text = _currentNotification.description;

                    NotificationData _metaData = GetNotificationData(_currentNotification.notificationType);

                    // A type missing from the metadata leaves the icon as the previous
                    // notification set it and plays no sound.
                    if (_metaData != null)
                    {
                        if (_metaData.image != null)
                        {
                            _icon.sprite = _metaData.image;
                            _icon.gameObject.SetActive(true);
                        }
                        else
                        {
                            _icon.gameObject.SetActive(false);
                        }

                        AudioManager.Instance.PlayAudio(_metaData.soundEffect, false, false, 1f, 1f);
                    }

                    _animatorController.SetBool(ACTIVE_BOOL, true);
                    // Stops a timer left from an earlier item, for example after Hide, so it
                    // cannot close this one early.
                    StopAllCoroutines();
                    StartCoroutine(HideRoutine(_currentNotification.time));
                }
            }

        }

        private NotificationData GetNotificationData(NotificationType pType)
        {
            for (int i = 0; i < _notificationsMetadata.Count; i++)
            {
                if (_notificationsMetadata[i].type == pType)
                    return _notificationsMetadata[i];
            }

            return null;
        }

        IEnumerator HideRoutine(float pTime)
        {
            yield return new WaitForSeconds(pTime);
            Exit();
        }

        public void Exit()
        {
            _animatorController.SetBool(ACTIVE_BOOL, false);
        }

        public void ResetContainer()
        {
            _animatorController.SetTrigger(RESET);
        }

        private bool IsFree()
        {
            // Both checks are needed. Right after "In" is cleared, the animator can still be in a
            // state without the "Out" tag, and the tag test waits until that state has been
            // reached.
            return !_animatorController.GetBool(ACTIVE_BOOL) && _animatorController.GetCurrentAnimatorStateInfo(0).IsTag("Out");
        }
    }

}
