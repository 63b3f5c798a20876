/*
 * A cumulative challenge that tracks GrabbedBoostPowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabBoostPowerupsCumulative : BaseChallengeCumulative {

	public ChallengeGrabBoostPowerupsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedBoostPowerup;
	}
}
