/*
 * A per-round challenge that tracks GrabbedFreezePowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabFreezePowerupsRound : BaseChallengeRound {

	public ChallengeGrabFreezePowerupsRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedFreezePowerup;
	}
}
