/*
 * A per-round challenge that tracks GrabbedShieldPowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabShieldPowerupsRound : BaseChallengeRound {

	public ChallengeGrabShieldPowerupsRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedShieldPowerup;
	}
}
