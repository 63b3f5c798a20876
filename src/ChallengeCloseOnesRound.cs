/*
 * Counts NearDeathExperience events within one game; the count resets each game.
 */
using UnityEngine;

public class ChallengeCloseOnesRound : BaseChallengeRound
{
	protected override DodgeEventType GetTrackedValueEventType()
	{
		return DodgeEventType.NearDeathExperience;
	}
}
