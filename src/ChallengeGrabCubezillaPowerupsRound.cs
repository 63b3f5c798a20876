/*
 * A per-round challenge that tracks GrabbedCubezillaPowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabCubezillaPowerupsRound : BaseChallengeRound {

	public ChallengeGrabCubezillaPowerupsRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedCubezillaPowerup;
	}
}
