/*
 * Writes a TimeSpan into the Text on the same object, using the two largest units that apply, each
 * with a localized unit label. The Text is fetched lazily, so SetTime and TimerText work even
 * before Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TextTimer : MonoBehaviour 
{
    private Text _timerText;
    public Text TimerText {get {Initialize(); return _timerText;}}
    private bool _initialized;

	private void Awake () 
    {
        Initialize();
    }

    private void Initialize()
    {
        if (!_initialized)
        {
            _timerText = gameObject.GetComponent<Text>();
            _initialized = true;
        }
    }

    public void SetTime(TimeSpan pTime)
    {
        SetTime(pTime, false, 0);
    }

    /// <summary>
    /// Transforms the given TimeSpan into a text with the highest unit possible.
    /// </summary>
    /// <param name="pTime"> The TimeSpan to set. </param>
    public void SetTime(TimeSpan pTime, bool spedUp, int speedMultiplier)
    {
        Initialize();
        TimeSpan time = pTime;
        string text = string.Empty;

        // Chooses the units by size. For example, 1 day 5 hours 30 minutes shows only days and
        // hours, and 45 seconds shows seconds alone.
        if(time.TotalDays >= 1)
        {
            text += time.Days + " " + LocalizationManager.Instance.GetTranslation("DAYS_SEPARATOR") + " ";
            text += time.Hours + " " + LocalizationManager.Instance.GetTranslation("HOURS_SEPARATOR");
        }
        else if(time.TotalHours >= 1)
        {
            text += time.Hours + " " + LocalizationManager.Instance.GetTranslation("HOURS_SEPARATOR") + " ";
            text += time.Minutes + " " + LocalizationManager.Instance.GetTranslation("MINUTES_SEPARATOR");
        }
        else if(time.TotalMinutes >= 1)
        {
            text += time.Minutes + " " + LocalizationManager.Instance.GetTranslation("MINUTES_SEPARATOR") + " ";
            text += time.Seconds + " " + LocalizationManager.Instance.GetTranslation("SECONDS_SEPARATOR");
        }
        else
        {
            text += time.Seconds + " " + LocalizationManager.Instance.GetTranslation("SECONDS_SEPARATOR");
        }

        _timerText.text = text;
    }

    /// <summary>
    /// Pads single digits with a zero, so 7 becomes "07" and 12 stays "12".
    /// </summary>
    public string Format(int pValue)
    {
        if(pValue < 10)
        {
            return "0" + pValue;
        }
        else
        {
            return pValue+"";
        }
    }
}
