/*
 * Counts each NearDeathExperience event toward a total kept across games.
 */
using UnityEngine;

public class ChallengeCloseOnesCumulative : BaseChallengeCumulative 
{
	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.NearDeathExperience;
	}
}
