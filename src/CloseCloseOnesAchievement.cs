/*
 * Reports CloseCloseOnes when a near-death event comes within three seconds of the last recorded
 * one. Otherwise it records the new time, e.g. 10.0 s then 12.5 s reports, while 10.0 s then 14.0
 * s moves the reference to 14.0 s.
 */
using UnityEngine;

public class CloseCloseOnesAchievement : BaseAchievement  {

	private float pastTime;

	protected override void ConfigureEvent()
	{
		_eventType = DodgeEventType.NearDeathExperience;
		base.ConfigureEvent();
	}

	protected override void OnEventHappened()
	{

		if (Time.time < (pastTime + 3f))
		{
			ReportAchievement(AchievementType.CloseCloseOnes);
		}else
		{
			pastTime = Time.time;
		}
	}

}
