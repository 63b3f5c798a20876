/*
 * Tracks a challenge that must be met within one game: the counter starts at zero on game start
 * and is cleared again when the game ends or the player exits, so nothing is saved. Completion is
 * checked each time the tracked event adds one, against base value times level plus one.
 */
using UnityEngine;

public class BaseChallengeRound : BaseChallenge 
{
	#region FIELDS

	//SerialiedFields
	[SerializeField]
	private int _baseValue;
	
	//Normal fields
	protected int _trackedIntValueSoFar = 0;
	protected float _trackedFloatValueSoFar = 0.0f;
	
	protected bool _disableRegularEvent = false;
	protected bool _usefloatValue = false;
	
	#endregion
	#region UNITY_MONOBEHAVIOUR_METHODS

	#endregion
	#region OVERRIDE_PROTECTED_METHODS
	protected override void Initialize()
	{
		base.Initialize();
		// Set after base Initialize, so IsSingleRound reports true for these challenges.
		_isSingleRound = true;
		
		Messenger.AddListener(DodgeEventType.StartGame, GameStartedEventExecuted);
		Messenger.AddListener(DodgeEventType.EndGame, GameEndedEventExecuted);
		Messenger.AddListener(DodgeEventType.ExitGameToMainMenu, GameExitedEventExecuted);
		
		if(!_disableRegularEvent)
		{
			Messenger.AddListener(GetTrackedValueEventType(), TrackedValueEventExecuted);
		}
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
			if (!_usefloatValue)
			{
				// Only counts from the current game apply; for example, a base value of 10 at
				// level 0 needs 10 events in one game.
				if(_trackedIntValueSoFar >= GetTrackedValueNeeded())
				{
					ChallengeManager.Instance.CompleteChallenge(this);
				}
			}
			else
			{
				if(UnityEngine.Mathf.RoundToInt(_trackedFloatValueSoFar) >= GetTrackedValueNeeded())
				{
					ChallengeManager.Instance.CompleteChallenge(this);
				}
			}
		}
		
	}
	#endregion
	#region OVERRIDE_METHODS

	protected override int GetRemaining()
	{	
		int value = 0;
		
		if (!_usefloatValue)
		{	
			value = GetTrackedValueNeeded() - _trackedIntValueSoFar;
		}
		else
		{
			value = GetTrackedValueNeeded() - UnityEngine.Mathf.RoundToInt(_trackedFloatValueSoFar);
		}

		// Clamped at 0 once the target is passed.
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
			if(!_usefloatValue)
			{
				_trackedIntValueSoFar ++;
			}
			else
			{
				_trackedFloatValueSoFar ++;
			}
			
			Evaluate();
		}
	}
	
	private void GameStartedEventExecuted()
	{
		_trackedIntValueSoFar = 0;
		_trackedFloatValueSoFar = 0F;
	}
	
	private void GameEndedEventExecuted()
	{
		// Because the counter is cleared at game end, a challenge not completed during play starts
		// from zero in the next game.
		_trackedIntValueSoFar = 0;
		_trackedFloatValueSoFar = 0F;
	}
	
	private void GameExitedEventExecuted()
	{
		_trackedIntValueSoFar = 0;
		_trackedFloatValueSoFar = 0F;
	}
	#endregion
}
