/*
 * A per-round challenge that tracks GrabbedPowerup, with no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabPowerupsRound : BaseChallengeRound {

	public ChallengeGrabPowerupsRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedPowerup;
	}
}
