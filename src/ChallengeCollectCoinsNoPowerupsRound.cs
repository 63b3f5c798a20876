/*
 * Counts the coins collected in a round, adding each GrabbedCoin amount and re-evaluating after
 * every addition. Grabbing any powerup resets the count to zero, so only coins collected since the
 * last powerup count.
 */
using UnityEngine;

public class ChallengeCollectCoinsNoPowerupsRound : BaseChallengeRound
{
	public ChallengeCollectCoinsNoPowerupsRound()
	{
		
	}
	protected override void Initialize()
	{
		_disableRegularEvent = true;
		Messenger.AddListener( DodgeEventType.GrabbedPowerup, GrabbedPowerUpEventExecuted );
		Messenger.AddListener<int>( DodgeEventType.GrabbedCoin, TrackedValueEventExecuted );
		base.Initialize();
	}
	
	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedCoin;
	}

	private void TrackedValueEventExecuted( int pCoins )
	{
		_trackedIntValueSoFar += pCoins;
		Evaluate();
	}

	private void GrabbedPowerUpEventExecuted()
	{
		_trackedIntValueSoFar = 0;
	}
}
