/*
 * Reports SingedByThree whenever a SingedByExplosions event carries a count of three or more; the
 * count arrives with the event.
 */
using UnityEngine;

public class SingedByThreeAchievement : BaseAchievement  {

	protected override void ConfigureEvent()
	{
		_eventType = DodgeEventType.SingedByExplosions;
		Messenger.AddListener<int>(DodgeEventType.SingedByExplosions , OnSingedEventHappened);
	}

	private void OnSingedEventHappened(int pSingedNumber)
	{
		if (pSingedNumber >= 3)
		{
			ReportAchievement(AchievementType.SingedByThree);
		}
	}
}
