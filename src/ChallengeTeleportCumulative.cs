/*
 * A cumulative challenge that tracks Teleported and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeTeleportCumulative : BaseChallengeCumulative {

	public ChallengeTeleportCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.Teleported;
	}
}
