/*
 * Accumulates the distance traveled in a round as a float and re-evaluates after each distance
 * event. The total goes back to zero whenever the player moves to a different column, so progress
 * counts only distance covered without changing column.
 */
using UnityEngine;

public class ChallengeSameColumnTravelDistanceRound : BaseChallengeRound
{
	/// <summary>
	/// -1 means no column yet, so the first position event always differs and resets the distance.
	/// </summary>
	int _previousColumn = -1;
	public ChallengeSameColumnTravelDistanceRound()
	{
		
	}

	protected override void Initialize()
	{
		_disableRegularEvent = true;
		_usefloatValue = true;
		Messenger.AddListener<int>( DodgeEventType.PlayerChangedPosition, PlayerChangedPositionEventExecuted );
		Messenger.AddListener<float, Characters.CharacterType>( DodgeEventType.TraveledDistance, TrackedValueEventExecuted );
		base.Initialize();
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.TraveledDistance;
	}

	private void TrackedValueEventExecuted( float pDistance, Characters.CharacterType pCharacterType )
	{
		_trackedFloatValueSoFar += pDistance;
		Evaluate();
	}

	private void PlayerChangedPositionEventExecuted( int pColumn )
	{
		// A repeat report of the same column keeps the accumulated distance.
		if( _previousColumn != pColumn )
		{
			_trackedFloatValueSoFar = 0.0f;
		}
		_previousColumn = pColumn;
	}
}
