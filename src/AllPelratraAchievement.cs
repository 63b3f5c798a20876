/*
 * Reports AllPelratra when a newly received pelratra completes all five rarities. The checks rerun
 * on every ReceivedNewPelratra event and stop at the first incomplete rarity.
 */
using UnityEngine;

public class AllPelratraAchievement : BaseAchievement  {

	protected override void ConfigureEvent()
	{
		_eventType = DodgeEventType.ReceivedNewPelratra;
		base.ConfigureEvent();
	}

	protected override void OnEventHappened()
	{
		if (CharactersDataSet.Instance.AllCommonCharactersUnlocked()
			&& CharactersDataSet.Instance.AllRareCharactersUnlocked()
			&& CharactersDataSet.Instance.AllEpicCharactersUnlocked()
			&& CharactersDataSet.Instance.AllLegendaryCharactersUnlocked()
			&& CharactersDataSet.Instance.AllMasterCharactersUnlocked())
		{
			ReportAchievement(AchievementType.AllPelratra);
		}
	}

}
