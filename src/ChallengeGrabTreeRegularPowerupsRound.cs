/*
 * A per-round challenge that tracks GrabbedTreeRegularPowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabTreeRegularPowerupsRound : BaseChallengeRound {

	public ChallengeGrabTreeRegularPowerupsRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedTreeRegularPowerup;
	}
}
