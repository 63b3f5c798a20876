/*
 * A cumulative challenge that tracks FrozeBomb and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeFreezeBombsCumulative : BaseChallengeCumulative {

	public ChallengeFreezeBombsCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.FrozeBomb;
	}
}
