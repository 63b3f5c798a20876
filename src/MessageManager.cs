/*
 * Shows a localized message on one of three animated displays for a set time, then hides it with
 * animator triggers. ShowMessage translates the key and picks the yellow banner, the diamond
 * banner or the plain message, sets its text, fires the show trigger and starts a timed coroutine
 * that fires the hide trigger. Awake publishes the component through Instance, so calls made
 * before Awake see null.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageManager : MonoBehaviour
{
    [SerializeField] Animator _messageAnimator;
    [SerializeField] Text _messageText;
    [SerializeField] Text _yellowMessageText;
    [SerializeField] Text _diamondMessageText;
    [SerializeField] GameObject _container;
    /// <summary>
    /// Indexed through BackImages: element 0 is the yellow banner, element 1 the diamond banner, so
    /// at least two entries are needed.
    /// </summary>
    [SerializeField] Animator[] _backgroundAnimators;

    private const string SHOW_MESSAGE_TRIGGER = "Enter";
    private const string HIDE_MESSAGE_TRIGGER = "Exit";
    private const string RESET_MESSAGE_TRIGGER = "Reset";

    private enum BackImages
    {
        Yellow,
        Diamond,
        None
    }

    private static MessageManager _instance;
    public static MessageManager Instance => _instance; 

    /// <summary>
    /// Only the plain message's hide timer is kept, so a newer message can cancel it: showing A at
    /// 0s for 2s, then B at 1s for 2s, hides at 3s rather than 2s.
    /// </summary>
    private Coroutine _hideCoroutine;

    private void Awake() 
    {
        _instance = this;
        _container.SetActive(true);
    }

    public void ResetController()
    {
        _messageAnimator.SetTrigger(RESET_MESSAGE_TRIGGER);
    }

    public void OnMessageOut()
    {

    }

    public void ShowMessage(string pMessage, float pTime = 2f, bool pForceYellow = false)
    {
        string translatedMessage = LocalizationManager.Instance.GetTranslation(pMessage);
        DisableImages();
        if (pMessage == "AWESOME")
        {
            _yellowMessageText.text = translatedMessage;
            // Clearing a pending hide first stops an earlier timer's leftover trigger from firing
            // right after this show.
            _backgroundAnimators[(int)BackImages.Yellow].ResetTrigger(HIDE_MESSAGE_TRIGGER);
            _backgroundAnimators[(int)BackImages.Yellow].SetTrigger(SHOW_MESSAGE_TRIGGER);
            StartCoroutine(HideSpecialBanner(_backgroundAnimators[(int)BackImages.Yellow], pTime));
        }
        else if (pMessage == "GOOD_JOB")
        {
            _yellowMessageText.text = translatedMessage;
            _backgroundAnimators[(int)BackImages.Yellow].ResetTrigger(HIDE_MESSAGE_TRIGGER);
            _backgroundAnimators[(int)BackImages.Yellow].SetTrigger(SHOW_MESSAGE_TRIGGER);
            StartCoroutine(HideSpecialBanner(_backgroundAnimators[(int)BackImages.Yellow], pTime));
        }
        else if (pForceYellow)
        {
            _yellowMessageText.text = translatedMessage;
            _backgroundAnimators[(int)BackImages.Yellow].ResetTrigger(HIDE_MESSAGE_TRIGGER);
            _backgroundAnimators[(int)BackImages.Yellow].SetTrigger(SHOW_MESSAGE_TRIGGER);
            StartCoroutine(HideSpecialBanner(_backgroundAnimators[(int)BackImages.Yellow], pTime));
        }
        else if (pMessage == "MISSION_COMPLETE_ROUND")
        {
            _diamondMessageText.text = translatedMessage;
            _backgroundAnimators[(int)BackImages.Diamond].ResetTrigger(HIDE_MESSAGE_TRIGGER);
            _backgroundAnimators[(int)BackImages.Diamond].SetTrigger(SHOW_MESSAGE_TRIGGER);
            StartCoroutine(HideSpecialBanner(_backgroundAnimators[(int)BackImages.Diamond], pTime));
        }
        else
        {
            _messageText.text = translatedMessage;
            _messageAnimator.ResetTrigger(HIDE_MESSAGE_TRIGGER);
            _messageAnimator.SetTrigger(SHOW_MESSAGE_TRIGGER);
            if (_hideCoroutine != null)
                StopCoroutine(_hideCoroutine);
            _hideCoroutine = StartCoroutine(HideCoroutine(pTime));
        }
    }

    private void DisableImages()
    {
    }

    public void HideMessage()
    {
        _messageAnimator.SetTrigger(HIDE_MESSAGE_TRIGGER);
    }

    /// <summary>
    /// Banner timers are not stored, so overlapping calls each fire their own hide after their own
    /// delay.
    /// </summary>
    IEnumerator HideSpecialBanner(Animator pAnimator, float pTime)
    {
        yield return new WaitForSeconds(pTime);
        pAnimator.SetTrigger(HIDE_MESSAGE_TRIGGER);
        OnMessageOut();
    }

    IEnumerator HideCoroutine(float pTime)
    {
        yield return new WaitForSeconds(pTime);
        HideMessage();
        OnMessageOut();
    }
}
