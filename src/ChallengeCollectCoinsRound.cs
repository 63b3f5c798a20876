/*
 * Counts the coins collected in a round. Each GrabbedCoin event adds its coin amount to the
 * tracked integer and then re-evaluates the challenge.
 */
using UnityEngine;

public class ChallengeCollectCoinsRound : BaseChallengeRound
{
	public ChallengeCollectCoinsRound()
	{
		
	}
	protected override void Initialize()
	{
		_disableRegularEvent = true;
		Messenger.AddListener<int>( DodgeEventType.GrabbedCoin, TrackedValueEventExecuted );
		base.Initialize();
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedCoin;
	}

	private void TrackedValueEventExecuted( int pCoins )
	{
		_trackedIntValueSoFar+= pCoins;
		Evaluate();
	}
}
