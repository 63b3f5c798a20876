/*
 * A per-round challenge that tracks GrabbedCoinPowerup, with no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabCoinPowerupsRound : BaseChallengeRound {

	public ChallengeGrabCoinPowerupsRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedCoinPowerup;
	}
}
