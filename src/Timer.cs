using UnityEngine;

/// <summary>
/// Countdown component that fires its callback on each elapsed period, either repeating or once.
/// </summary>
public class Timer : MonoBehaviour 
{
	/// <summary>
	/// Method delegate for Timer finish callback
	/// </summary>
	public delegate bool TimerFinishDelegate();
	
	/// <summary>
	/// The Timer class duration.
	/// </summary>
	private float _timerDuration;
	
	/// <summary>
	/// The callback function.
	/// </summary>
	public TimerFinishDelegate callback;
	
	/// <summary>
	/// The current time.
	/// </summary>
	private float _currentTime;
	
	/// <summary>
	/// Indicates wether Timer is paused.
	/// </summary>
	private bool _isPaused;
	
	/// <summary>
	/// Indicates wether Timer is timing.
	/// </summary>
	private bool _isTiming;
	private bool _timeOnce;
	
	private bool _overridePauseCheck;
	
	public float TimerTotalDuration { get{ return _timerDuration; } }
	public float TimerCurrentDuration { get { return _currentTime; } }
	public bool IsPaused { get{ return _isPaused; } }
	public bool IsTiming { get{ return _isTiming; } }
	public bool OverridePauseCheck { set{ _overridePauseCheck = value; } }
	
	void Update()
	{
		if (_isTiming && !_isPaused)
		{
			// Time advances when the game isn't paused, when the override is set, or when there is
			// no GameManager.
			if ( (GameManager.Instance != null && !GameManager.Instance.GamePaused || _overridePauseCheck) || GameManager.Instance == null)
			{
				_currentTime += Time.deltaTime;
				// The check is strictly greater, and elapsed time restarts at 0, discarding the
				// overshoot. With duration 1 and frames of 0.3, it fires at 1.2 and the period
				// drifts.
				if (_currentTime > _timerDuration)
				{					
					_currentTime = 0.0f;
					if(_isPaused)
					{
						return;
					}
					if (callback != null)
					{
						// The delegate's bool result is ignored.
						callback();
					}
					if (_timeOnce)
					{
						// This runs after the callback, so a one-shot callback that restarts the
						// timer is undone, and its callbacks are cleared.
						Stop();	
					}
				}
			}
		}
	}
	

	 /// <summary>
	 /// Starts the timer.
	 /// </summary>
	 /// <param name="duration">Duration.</param>
	 /// <param name="callbackMethod">Callback method.</param>
	 public void StartTiming(float duration, bool timeOnce, TimerFinishDelegate callbackMethod)
	{
		_timerDuration = duration;
		_currentTime = 0;
		_timeOnce = timeOnce;
		_isTiming = true;
		_isPaused = false;
		callback = callbackMethod;
	}
	
	 /// <summary>
	 /// Add a callback to the timer
	 /// </summary>
	 /// <param name="callbackMethod">Callback method.</param>
	public void AddCallBack(TimerFinishDelegate callbackMethod)
	{
		// Appends to the existing invocation list, or starts one if it is null.
		callback += callbackMethod;
	}
	
	/// <summary>
	/// Starts the timer.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void StartTiming(float duration, bool timeOnce)
	{
		_timerDuration = duration;
		_currentTime = 0;
		_timeOnce = timeOnce;
		_isTiming = true;
		_isPaused = false;
		
	}
	
	/// <summary>
	/// Starts the timer.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void StartTiming(float duration)
	{
		_timerDuration = duration;
		_currentTime = 0;
		_isTiming = true;
		_isPaused = false;
		
	}
	
	
	/// <summary>
	/// Pause this instance timing.
	/// </summary>
	public void Pause()
	{
		_isPaused = true;
	}
	
	/// <summary>
	/// Resume this instance.
	/// </summary>
	public void Resume()
	{
		_isPaused = false;
	}

	/// <summary>
	/// Resets the timer
	/// </summary>
	public void Reset()
	{
		_isPaused = false;
		_currentTime = 0;
	}
	
	/// <summary>
	/// Clear current timing data.
	/// </summary>
	public void Clear()
	{
		_currentTime = 0f;
		callback = null;
	}
	
	/// <summary>
	/// Stop this instance.
	/// </summary>
	public void Stop()
	{
		_isTiming = false;
		Pause();
		Clear();
	}
	
	
	protected void OnDestroy()
	{
		if (callback != null)
		{
		    callback = null;
		}
	}
	
	/// <summary>
	/// Sets the duration.
	/// </summary>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	public void SetDuration(float duration)
	{
		_timerDuration = duration;
	}
}
