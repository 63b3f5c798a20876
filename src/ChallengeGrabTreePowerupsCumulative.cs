/*
 * A cumulative challenge that tracks GrabbedTreePowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabTreePowerupsCumulative : BaseChallengeCumulative {

	public ChallengeGrabTreePowerupsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedTreePowerup;
	}
}
