/*
 * Runs a three-second countdown on its own Timer component and shows the whole seconds left in a
 * text. Each time the number changes it triggers a "Shrink" animation and plays a sound.
 * StartCountdown gives the caller's callback to the timer and adds EndedTimerEvent, which hides
 * the text again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownPause : MonoBehaviour
{
	private const float SECONDS_TO_COUNT = 3f;

	private Timer _timer;

	[SerializeField]
	private Text _text;

	[SerializeField]
	private Animator _secondsAnimation;

	private int _secondsLastLogged = -1;

	private void Awake()
	{
		_text.enabled = false;
		_text.gameObject.SetActive(value: false);
		_timer = base.gameObject.AddComponent<Timer>();
		_timer.OverridePauseCheck = true;
	}

	private void ChangedSeconds()
	{
		_secondsAnimation.SetTrigger("Shrink");
		Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.CharacterMoved);
	}

	public void StartCountdown(Timer.TimerFinishDelegate eventToCall)
	{
		_text.enabled = true;
		_text.gameObject.SetActive(value: true);
		// Resetting to -1 makes the first Update of a new countdown always show its starting
		// number.
		_secondsLastLogged = -1;
		_timer.StartTiming(SECONDS_TO_COUNT, timeOnce: true, eventToCall);
		_timer.AddCallBack(EndedTimerEvent);
	}

	private bool EndedTimerEvent()
	{
		_secondsLastLogged = -1;
		_text.enabled = false;
		_text.gameObject.SetActive(value: false);
		return true;
	}

	private void Update()
	{
		if (_timer.IsTiming)
		{
			// Seconds left are rounded up: with 3 s total and 0.4 s elapsed, ceil(2.6) = 3, so the
			// display reads 3, 2, 1.
			int num = Mathf.CeilToInt(_timer.TimerTotalDuration - _timer.TimerCurrentDuration);
			if (_secondsLastLogged != num)
			{
				_secondsLastLogged = num;
				_text.text = _secondsLastLogged.ToString();
				ChangedSeconds();
			}
		}
	}
}
