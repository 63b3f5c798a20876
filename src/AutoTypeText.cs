using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a text out on its Text one character at a time, then calls the finish action.
/// StopInmediately shows the whole text at once and finishes the same way; it does nothing when
/// no text is being typed. Disabling the object mid-typing also finishes, so a hidden dialog never
/// stays marked as typing.
/// </summary>
[RequireComponent(typeof(Text))]
public class AutoTypeText : MonoBehaviour
{
    [SerializeField]
    private float _secondsPerCharacter = 0.03f;

    private Text _text;
    private string _fullText = string.Empty;
    private Action _onTypingFinished;
    private Coroutine _typingRoutine;
    private bool _isTypingText;

    public bool IsTypingText
    {
        get { return _isTypingText; }
    }

    /// <summary>
    /// With pUseKeys the string is a localization key and its translation is typed.
    /// </summary>
    public void StartAutotyping(string pText, bool pUseKeys, Action pOnTypingFinished)
    {
        StopTypingRoutine();

        _fullText = pUseKeys ? LocalizationManager.Instance.GetTranslation(pText) : pText;
        if (_fullText == null)
        {
            _fullText = string.Empty;
        }

        _onTypingFinished = pOnTypingFinished;
        _isTypingText = true;
        GetText().text = string.Empty;
        _typingRoutine = StartCoroutine(TypeText());
    }

    public void StopInmediately()
    {
        if (_isTypingText)
        {
            StopTypingRoutine();
            GetText().text = _fullText;
            FinishTyping();
        }
    }

    private IEnumerator TypeText()
    {
        for (int i = 1; i <= _fullText.Length; i++)
        {
            GetText().text = _fullText.Substring(0, i);
            yield return new WaitForSeconds(_secondsPerCharacter);
        }

        _typingRoutine = null;
        FinishTyping();
    }

    private void FinishTyping()
    {
        _isTypingText = false;

        Action onTypingFinished = _onTypingFinished;
        _onTypingFinished = null;
        if (onTypingFinished != null)
        {
            onTypingFinished();
        }
    }

    private void StopTypingRoutine()
    {
        if (_typingRoutine != null)
        {
            StopCoroutine(_typingRoutine);
            _typingRoutine = null;
        }
    }

    private Text GetText()
    {
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }

        return _text;
    }

    private void OnDisable()
    {
        StopInmediately();
    }
}
