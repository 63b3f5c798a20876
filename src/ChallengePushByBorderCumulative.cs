/*
 * A cumulative challenge that tracks PushedByBorder and adds no logic of its own.
 */
using UnityEngine;

public class ChallengePushByBorderCumulative : BaseChallengeCumulative {

	public ChallengePushByBorderCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.PushedByBorder;
	}
}
