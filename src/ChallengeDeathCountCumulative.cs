/*
 * A cumulative challenge that tracks PlayerDeath and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeDeathCountCumulative : BaseChallengeCumulative {

	public ChallengeDeathCountCumulative()
	{

	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.PlayerDeath;
	}
}
