/*
 * A cumulative challenge that tracks GrabbedShieldPowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabShieldPowerupsCumulative : BaseChallengeCumulative {

	public ChallengeGrabShieldPowerupsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedShieldPowerup;
	}
}
