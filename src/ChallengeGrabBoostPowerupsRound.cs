/*
 * A per-round challenge that tracks GrabbedBoostPowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabBoostPowerupsRound : BaseChallengeRound {

	public ChallengeGrabBoostPowerupsRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedBoostPowerup;
	}
}
