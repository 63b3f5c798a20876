/*
 * Adds each GrabbedCoin event's coin amount, not one per event, to a total kept across games; the
 * flag set before base Initialize stops per-event counting.
 */
using UnityEngine;

public class ChallengeCollectCoinsCumulative : BaseChallengeCumulative 
{
	protected override void Initialize()
	{
		_disableRegularEvent = true;
		base.Initialize();
		
		Messenger.AddListener<int>(DodgeEventType.GrabbedCoin, CollectCoinEventExecuted);
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedCoin;
	}
	
	private void CollectCoinEventExecuted(int pCoins)
	{
		_trackedIntValueRound = _trackedIntValueRound + pCoins;
		Evaluate();
	} 
}
