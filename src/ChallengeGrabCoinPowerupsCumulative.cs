/*
 * A cumulative challenge that tracks GrabbedCoinPowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabCoinPowerupsCumulative : BaseChallengeCumulative {

	public ChallengeGrabCoinPowerupsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedCoinPowerup;
	}
}
