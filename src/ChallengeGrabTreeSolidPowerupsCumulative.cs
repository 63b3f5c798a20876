/*
 * A cumulative challenge that tracks GrabbedTreeSolidPowerup events and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabTreeSolidPowerupsCumulative : BaseChallengeCumulative {

	public ChallengeGrabTreeSolidPowerupsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedTreeSolidPowerup;
	}
}
