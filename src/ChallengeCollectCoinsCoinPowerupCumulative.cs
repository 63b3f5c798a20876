/*
 * Adds the coin amount of each GrabbedCoin event toward a saved total, but only while
 * CoinCountdownLogic has an instance and IsCoinBombs is true; other coins are ignored.
 */
using UnityEngine;

public class ChallengeCollectCoinsCoinPowerupCumulative : BaseChallengeCumulative 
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
		if(CoinCountdownLogic.Instance != null)
		{
			if(CoinCountdownLogic.IsCoinBombs)
			{
				_trackedIntValueRound = _trackedIntValueRound + pCoins;
				Evaluate();
			}
		}
	}
}
