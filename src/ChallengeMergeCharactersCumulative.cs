/*
 * A cumulative challenge that tracks MergedCharacter and adds no logic of its own.
 */
using UnityEngine;

public class ChallengeMergeCharactersCumulative : BaseChallengeCumulative {

	public ChallengeMergeCharactersCumulative()
	{
		
	}

	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.MergedCharacter;
	}
}
