/*
 * A cumulative challenge that tracks GrabbedFreezePowerup and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeGrabFreezePowerupsCumulative : BaseChallengeCumulative {

	public ChallengeGrabFreezePowerupsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.GrabbedFreezePowerup;
	}
}
