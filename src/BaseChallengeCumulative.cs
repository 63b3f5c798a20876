/*
 * Counts progress toward a challenge across games: events raise a per-game value, and ending or
 * exiting a game adds it to a saved value kept in PlayerPrefs. Completion is checked against the
 * sum of both, so the current game's progress counts before it is saved. Subclasses pick the
 * counted event, or set _disableRegularEvent before calling base Initialize and add to the
 * per-game value themselves.
 */
using UnityEngine;

public class BaseChallengeCumulative : BaseChallenge
{
	#region FIELDS

	//SerialiedFields
	[SerializeField]
	private int _baseValue;
	
	//Normal fields
	protected int _trackedIntValueSaved = 0;
	protected int _trackedIntValueRound = 0;
	
	protected float _trackedFloatValueSaved = 0.0f;
	protected float _trackedFloatValueRound = 0.0f;

	protected bool _disableRegularEvent = false;
	protected bool _useFloatValue = false;
	#endregion
	#region UNITY_MONOBEHAVIOUR_METHODS

	#endregion
	#region OVERRIDE_PROTECTED_METHODS
	protected override void Initialize()
	{
		base.Initialize();
		
		// Exiting to the menu is handled like an ended game, so leaving mid-game still commits
		// that game's progress.
		Messenger.AddListener(DodgeEventType.StartGame, GameStartedEventExecuted);
		Messenger.AddListener(DodgeEventType.EndGame, GameEndedEventExecuted);
		Messenger.AddListener(DodgeEventType.ExitGameToMainMenu, GameEndedEventExecuted);
		
		if(!_disableRegularEvent)
		{
			Messenger.AddListener(GetTrackedValueEventType(), TrackedValueEventExecuted);
		}
		
		LoadCumulativeProperty();
	}
	
	protected virtual DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.StartGame;	
	}

	protected override void Evaluate()
	{
		base.Evaluate();

		if (ChallengeManager.Instance.IsActiveChallenge(this))
		{ 
			if (!_useFloatValue)
			{
				int value = _trackedIntValueSaved + _trackedIntValueRound;
				
				// For example, a base value of 50 at level 2 needs 150; 120 saved plus 30 this
				// game completes it.
				if(value >= GetTrackedValueNeeded())
				{
					ChallengeManager.Instance.CompleteChallenge(this);
				}
			}
			else
			{
				float value = _trackedFloatValueSaved + _trackedFloatValueRound;
				
				if(UnityEngine.Mathf.RoundToInt(value) >= GetTrackedValueNeeded())
				{
					ChallengeManager.Instance.CompleteChallenge(this);
				}
			}
		}
	}
	#endregion
	#region OVERRIDE_METHODS

	protected override void Reset()
	{
		base.Reset();

		// Clears only the saved total; the current game's value is left as is.
		PlayerPrefs.SetInt(GetCumulativePropertyPlayerPrefsKey(), 0);
		LoadCumulativeProperty();
	}

	protected override int GetRemaining()
	{
		int value = 0;

		if (!_useFloatValue)
		{	
			value = GetTrackedValueNeeded() - (_trackedIntValueSaved + _trackedIntValueRound);
		}
		else
		{
			value = GetTrackedValueNeeded() - UnityEngine.Mathf.RoundToInt(_trackedFloatValueSaved + _trackedFloatValueRound);
		}

		// Clamped so that progress past the target reports 0 remaining rather than a negative
		// number.
		return UnityEngine.Mathf.Clamp(value, 0, int.MaxValue);
	}

	protected override int GetTrackedValueNeeded()
	{
		return _baseValue * (_currentLevel + 1);
	}

	#endregion
	#region PRIVATE_METHODS

	private void TrackedValueEventExecuted()
	{
		if(!_disableRegularEvent)
		{
			if(!_useFloatValue)
			{
				_trackedIntValueRound ++;
			}
			else
			{
				_trackedFloatValueRound ++;
			}
			
			Evaluate();
		}
	}
	
	private void GameStartedEventExecuted()
	{
		_trackedIntValueRound = 0;
		_trackedFloatValueRound = 0F;
	}
	
	private void GameEndedEventExecuted()
	{
		_trackedIntValueSaved += _trackedIntValueRound;		
		_trackedFloatValueSaved += _trackedFloatValueRound;
		
		_trackedIntValueRound = 0;
		_trackedFloatValueRound = 0F;
		
		SaveCumulativeProperty();
	}

	private void SaveCumulativeProperty()
	{
		if(!_useFloatValue)
		{
			PlayerPrefs.SetInt(GetCumulativePropertyPlayerPrefsKey(), _trackedIntValueSaved);
		}
		else
		{
			PlayerPrefs.SetFloat(GetCumulativePropertyPlayerPrefsKey(), _trackedFloatValueSaved);
		}
	}

	private void LoadCumulativeProperty()
	{
		if(!_useFloatValue)
		{
			// A missing key reads as 0.
			_trackedIntValueSaved = PlayerPrefs.GetInt(GetCumulativePropertyPlayerPrefsKey());
		}
		else
		{
			_trackedFloatValueSaved = PlayerPrefs.GetFloat(GetCumulativePropertyPlayerPrefsKey());
		}
	}

	private string GetCumulativePropertyPlayerPrefsKey ()
	{
		// Keyed by runtime class name, not by challenge type, so every instance of one subclass
		// shares a saved total.
		return "CumulativeChallengeKey_" + GetType ().Name;
	}

	#endregion
}
