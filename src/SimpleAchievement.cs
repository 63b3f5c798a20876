/*
 * Reports the serialized achievement every time the inspector-chosen event fires, with no further
 * condition.
 */
using UnityEngine;

public class SimpleAchievement : BaseAchievement {

	[SerializeField]
	private DodgeEventType _trackedEvent;

	protected override void ConfigureEvent()
	{
		_eventType = _trackedEvent;
		base.ConfigureEvent();
	}

	protected override void OnEventHappened()
	{
		ReportAchievement(_achievementType);
	}
}
