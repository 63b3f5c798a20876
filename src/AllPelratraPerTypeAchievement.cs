/*
 * Tracks collection of one rarity, chosen in the inspector, and on every ReceivedNewPelratra event
 * reports the serialized achievement once that rarity is fully unlocked. The first completion also
 * grants a one-time gem bonus, remembered in PlayerPrefs so it is not paid again in later
 * sessions. That completion then shows a popup, logs an analytics reward transaction and posts a
 * notification.
 */
using UnityEngine;
using Notifications;
using Monetization;

public class AllPelratraPerTypeAchievement : BaseAchievement  {

	[SerializeField]
	private Characters.CharacterType _typeChecking = Characters.CharacterType.Common;

	private string _gottenDiamondsBeforeKey;
	private bool _gottenDiamondsBefore;

	protected override void ConfigureEvent()
	{
		// Each rarity gets its own key, e.g. Rare gives "DIAMOND_COLLECTED_REWARD_RARE"; a stored
		// 1 means the bonus was already paid.
		_gottenDiamondsBeforeKey = "DIAMOND_COLLECTED_REWARD_" + _typeChecking.ToString().ToUpper();
		_gottenDiamondsBefore = PlayerPrefs.GetInt(_gottenDiamondsBeforeKey , 0) == 1;

		_eventType = DodgeEventType.ReceivedNewPelratra;
		base.ConfigureEvent();
	}

	protected override void OnEventHappened()
	{

		// Only the branch matching _typeChecking can fire; while that rarity's collection is
		// incomplete, nothing happens.
		if (_typeChecking == Characters.CharacterType.Common 
			&& CharactersDataSet.Instance.AllCommonCharactersUnlocked() )
		{
			CompletedAchievement();
		}
		else if (_typeChecking == Characters.CharacterType.Rare 
			&& CharactersDataSet.Instance.AllRareCharactersUnlocked())
		{
			CompletedAchievement();
		}
		else if (_typeChecking == Characters.CharacterType.Epic 
			&& CharactersDataSet.Instance.AllEpicCharactersUnlocked())
		{
			CompletedAchievement();
		}
		else if (_typeChecking == Characters.CharacterType.Legendary 
			&& CharactersDataSet.Instance.AllLegendaryCharactersUnlocked())
		{
			CompletedAchievement();
		}
		else if (_typeChecking == Characters.CharacterType.Master 
			&& CharactersDataSet.Instance.AllMasterCharactersUnlocked())
		{
			CompletedAchievement();
		}
	}

	private void CompletedAchievement()
	{
		// The achievement is reported on every qualifying event, while the gem block below runs
		// once.
		ReportAchievement(this._achievementType);	
		if (!_gottenDiamondsBefore)
		{
			// The paid flag is written before the gems are granted, so a nested event raised
			// during the grant finds it already set.
			int gemRewardAmount = BackendGameData.Instance.GetIntKey(_typeChecking, BackendGameData.Variables.COLLECTING_ALL_BONUS, 1);
			PlayerPrefs.SetInt(_gottenDiamondsBeforeKey, 1);
			_gottenDiamondsBefore = true;

			InventoryController.Instance.UpdateInventory(gemRewardAmount, InventoryItemType.Gems, "Collect all " + _typeChecking.ToString().ToLower() + " pelratra", "Gems per type", false);
			GemRewardPopup.Instance.Show(_typeChecking, gemRewardAmount, null);
			// The analytics origin stays "MainMenuScreen" only while the current menu state is
			// named "MainMenuState"; otherwise it is "OpenPelratraScreen".
			string origen = "MainMenuScreen";
			if (MenusController.Instance.CurrentState.GetStateName() != "MainMenuState")
			{
				origen = "OpenPelratraScreen";
			}
			if (_typeChecking == Characters.CharacterType.Common)
			{
				AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("All Common Pelratra Reward", AnalyticsManager.ExpenseType.PREMIUM, "Gems", string.Empty, gemRewardAmount, origen);
			} else if (_typeChecking == Characters.CharacterType.Rare)
			{
				AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("All Rare Pelratra Reward", AnalyticsManager.ExpenseType.PREMIUM, "Gems", string.Empty, gemRewardAmount, origen);
			} else if (_typeChecking == Characters.CharacterType.Epic)
			{
				AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("All Epic Pelratra Reward", AnalyticsManager.ExpenseType.PREMIUM, "Gems", string.Empty, gemRewardAmount, origen);
			} else if (_typeChecking == Characters.CharacterType.Legendary)
			{
				AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("All Legendary Pelratra Reward", AnalyticsManager.ExpenseType.PREMIUM, "Gems", string.Empty, gemRewardAmount, origen);
			} else if (_typeChecking == Characters.CharacterType.Master)
			{
				AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("All Master Pelratra Reward", AnalyticsManager.ExpenseType.PREMIUM, "Gems", string.Empty, gemRewardAmount, origen);
			}


            // The gem amount is substituted as the {0} argument of the translated text.
            NotificationManager.Show(NotificationType.GemReward, string.Format(LocalizationManager.Instance.GetTranslation("RARITY_COMPLETE_BONUS"), gemRewardAmount.ToString()), 3);
		}
	}
}
