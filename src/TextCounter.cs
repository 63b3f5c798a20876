/*
 * Animates a UI Text from a start number up to a target. Each value is formatted with the culture
 * named by the LOCALE translation, plus an optional prefix, suffix and format string. StartCounter
 * cancels any running count and starts a coroutine that interpolates over a duration derived from
 * the distance, while ForceStop jumps straight to the end. Both paths end by calling the
 * completion callback once, then clearing it and the update callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Globalization;
using Rays;

public class TextCounter : MonoBehaviour 
{
	public const float MIN_TIME = 0.3f;
	public const float MAX_TIME = 1f;
	private const float SPEED = 100f;

	public string Suffix
    {
        get { return _suffix; }
        set { _suffix = value; }
    }

    [SerializeField]
	private string _suffix = string.Empty;

    [SerializeField]
    private string _prefix = string.Empty;

	[SerializeField]
	private Text _valueText;
	public Text ValueText {get {return _valueText;} }

	public int IntValue
	{
		get
		{
			// An empty label counts as 0, whatever value was stored last.
			if (_valueText.text == string.Empty) return 0;
			return _intValue;
		}
	}

	private int _intValue;

    [SerializeField]
    private string _format;

	[SerializeField] 
	private bool _useAudioQueue;

	private float _target;
	private Action _onFillCompleted;
	private Action<int> _onUpdate;

	public Action OnFillCompleted
	{
		get
		{
			return _onFillCompleted;
		}
		set
		{
			_onFillCompleted = value;
		}
	}

	public void StartCounter(float pStartPoint, float pTargetValue, float pDuration, Action pOnFinished = null, Action<int> pOnUpdate = null)
	{
		// A null pOnFinished keeps the previously assigned OnFillCompleted instead of clearing it.
		if (pOnFinished != null) _onFillCompleted = pOnFinished;
		_target = pTargetValue;

		_onUpdate = pOnUpdate;
		StopAllCoroutines();
		StartCoroutine(UpdateRoutine(pStartPoint, pTargetValue, pDuration));
	}

	private IEnumerator UpdateRoutine(float pStartPoint, float pTargetValue, float pDuration)
	{
		float _targetValue = pTargetValue;
		float _startPoint = pStartPoint;
		// pDuration plays no part in the timing. The duration is the distance divided by 100,
		// clamped to 0.3 to 1 second: 0 to 50 takes 0.5 s, 0 to 20 takes 0.3 s, and 0 to 500 takes
		// 1 s.
		float duration = Math.Abs(_targetValue - _startPoint) / SPEED;
		duration = Math.Min(duration, MAX_TIME);
		duration = Math.Max(duration, MIN_TIME);
		
		float currentTime = 0;
		float currentValue = _startPoint;
		int value = 0;

		if (_onUpdate != null)
		{
			_onUpdate(value);
		}

		// Counts only upward. When the target is not above the start, the loop is skipped and the
		// target is written at once.
		while (currentValue < pTargetValue)
		{
			// Lerp clamps its t at 1, so currentValue reaches the target once currentTime passes
			// the duration, and the loop then ends.
			currentValue = Mathf.Lerp(_startPoint, _targetValue, currentTime / duration);
			SetValueText((int)currentValue);

			// The tick sound plays only on frames where the integer part has risen since the last
			// sound.
			if (value < (int)currentValue && _useAudioQueue)
			{
				Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.MissionBarFilling);
				value = (int)currentValue;
			}

			if (_onUpdate != null)
			{
				_onUpdate(IntValue);
			}

			currentTime += Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		currentValue = _targetValue;
		SetValueText((int)currentValue);

		if (_onFillCompleted != null)
		{
			_onFillCompleted();
			_onFillCompleted = null;
		}
		_onUpdate = null;
	}

	public void ForceStop()
	{
		StopAllCoroutines();
		// Writes the last StartCounter target, truncated to an int.
		SetValueText((int)_target);
		if (_onFillCompleted != null)
		{
			_onFillCompleted();
			_onFillCompleted = null;
		}
		_onUpdate = null;
	}

	public void ForceStop(float pValue)
	{
		StopAllCoroutines();
		SetValueText((int)pValue);
		if (_onFillCompleted != null)
		{
			_onFillCompleted();
			_onFillCompleted = null;
		}
		_onUpdate = null;
	}

	public void SetValue(float pValue)
	{
		SetValueText((int)pValue);
	}

	private void SetValueText(int pValue)
	{
		_intValue = pValue;
        if (_format == string.Empty)
        {
            // A new CultureInfo is built from the LOCALE translation on every write, so that
            // translation must be a valid culture name.
            _valueText.text = _prefix + pValue.ToString(new CultureInfo(LocalizationManager.Instance.GetTranslation("LOCALE"))) + _suffix;
        }
        else
        {
            _valueText.text = _prefix + string.Format(new CultureInfo(LocalizationManager.Instance.GetTranslation("LOCALE")), _format, pValue) + _suffix;
        }
    }
}
