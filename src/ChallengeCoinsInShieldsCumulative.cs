/*
 * Adds each PurchasedShield event's coin amount to progress; setting the flag before base
 * Initialize keeps the base class from also counting each purchase as one.
 */
using UnityEngine;

public class ChallengeCoinsInShieldsCumulative : BaseChallengeCumulative 
{
	protected override void Initialize()
	{
		_disableRegularEvent = true;
		base.Initialize();

		Messenger.AddListener<int>(DodgeEventType.PurchasedShield, PurchasedShieldEventExecuted);
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.PurchasedShield;
	}
	
	private void PurchasedShieldEventExecuted(int pCoins)
	{
		_trackedIntValueRound = _trackedIntValueRound + pCoins;
		Evaluate();
	} 
}
