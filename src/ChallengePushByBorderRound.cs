/*
 * A per-round challenge that tracks PushedByBorder, with no logic of its own.
 */
using UnityEngine;

public class ChallengePushByBorderRound : BaseChallengeRound
{
	public ChallengePushByBorderRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.PushedByBorder;
	}
}
