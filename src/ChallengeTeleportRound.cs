/*
 * A per-round challenge that tracks Teleported, with no logic of its own.
 */
using UnityEngine;

public class ChallengeTeleportRound : BaseChallengeRound
{
	public ChallengeTeleportRound()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.Teleported;
	}
}
