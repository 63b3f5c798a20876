/*
 * A cumulative challenge that tracks GrabbedTreeRegularPowerup events and adds no logic of its
 * own.
 */
using UnityEngine;

public class ChallengeGrabTreeRegularPowerupsCumulative : BaseChallengeCumulative {

	public ChallengeGrabTreeRegularPowerupsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedTreeRegularPowerup;
	}
}
