/*
 * A cumulative challenge that tracks GrabbedCubezillaPowerup events and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabCubezillaPowerupsCumulative : BaseChallengeCumulative {

	public ChallengeGrabCubezillaPowerupsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedCubezillaPowerup;
	}
}
