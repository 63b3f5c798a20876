/*
 * A per-round challenge that tracks GrabbedTreeSolidPowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabTreeSolidPowerupsRound : BaseChallengeRound {

	public ChallengeGrabTreeSolidPowerupsRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedTreeSolidPowerup;
	}
}
