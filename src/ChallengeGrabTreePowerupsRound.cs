/*
 * A per-round challenge that tracks GrabbedTreePowerup, with no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabTreePowerupsRound : BaseChallengeRound {

	public ChallengeGrabTreePowerupsRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedTreePowerup;
	}
}
