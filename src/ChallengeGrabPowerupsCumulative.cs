/*
 * A cumulative challenge that tracks GrabbedPowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabPowerupsCumulative : BaseChallengeCumulative {

	public ChallengeGrabPowerupsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedPowerup;
	}
}
