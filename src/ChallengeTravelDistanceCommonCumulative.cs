/*
 * Adds distance traveled into the round's float total, but only for the Common character type, and
 * re-evaluates after each addition. Distance reported for any other character type leaves the
 * total unchanged.
 */
using UnityEngine;

public class ChallengeTravelDistanceCommonCumulative : BaseChallengeCumulative
{
	public ChallengeTravelDistanceCommonCumulative()
	{
		
	}

	protected override void Initialize()
	{
		_disableRegularEvent = true;
		_useFloatValue = true;
		base.Initialize();
		Messenger.AddListener<float, Characters.CharacterType>( DodgeEventType.TraveledDistance, RefreshDistanceEventExecuted );
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedCoin;
	}
	private void RefreshDistanceEventExecuted( float pDistance, Characters.CharacterType pCharacterType )
	{
		// Evaluate is called only when distance was actually added.
		if( pCharacterType == Characters.CharacterType.Common )
		{
			_trackedFloatValueRound += pDistance;
			Evaluate();
		}
	}
}
