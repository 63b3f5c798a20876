/*
 * Fills the challenges panel from ChallengeManager and refreshes it whenever a ChallengesRefreshed
 * message arrives. Each slot shows a check mark when its challenge is completed. The description
 * is the simple one when the challenge is done, or when it is single-round and the "Menus" scene
 * is active; otherwise it is the complete one. The reward icon and amount come from
 * CalculateReward, and redeeming rebuilds the panel. Every frame, Update chooses between the
 * challenge side and a waiting countdown and enables the redeem button only while a reward awaits
 * redemption.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChallengesScreen : MonoBehaviour
{
	private const string REDEEM_REWARD_TEXT = "REDEEM_REWARD";

	private const string AWAITING_NEW_SET_TEXT = "{0}";

	[SerializeField]
	private Button _redeemRewardButton;

	[SerializeField]
	private Text _redeemRewardText;

	[SerializeField]
	private GameObject _coinsImage;

	[SerializeField]
	private GameObject _gemsImage;

	[SerializeField]
	private Text _rewardAmountText;

	[SerializeField]
	private GameObject[] _missionCheckImages;

	[SerializeField]
	private Text[] _missionTexts;

	[SerializeField]
	private GameObject _challengeSide;

	[SerializeField]
	private GameObject _waitingSide;

	private void Start()
	{
		// The listener added here is removed in OnDestroy, so a destroyed screen is not called on
		// later refreshes.
		Messenger.AddListener(DodgeEventType.ChallengesRefreshed, InitializeScreen);
		InitializeScreen();
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener(DodgeEventType.ChallengesRefreshed, InitializeScreen);
	}

	private void LanguageChanged()
	{
		if (!(ChallengeManager.Instance != null))
		{
			return;
		}
		// Same text choice as InitializeScreen except that single-round challenges always get the
		// simple description, whatever scene is active.
		for (int i = 0; i < ChallengeManager.Instance.ActiveChallenges.Length; i++)
		{
			if (_missionCheckImages[i].gameObject != null)
			{
				_missionCheckImages[i].gameObject.SetActive(ChallengeManager.Instance.CompletedChallenges[i]);
			}
			if (!(_missionTexts[i] != null))
			{
				continue;
			}
			if (ChallengeManager.Instance.ActiveChallenges[i].GetRemainingChallenge() == 0 || ChallengeManager.Instance.CompletedChallenges[i])
			{
				_missionTexts[i].text = ChallengeManager.Instance.ActiveChallenges[i].GetSimpleDescriptionStringChallenge();
			}
			else if (ChallengeManager.Instance.ActiveChallenges[i].IsSingleRound())
			{
				_missionTexts[i].text = ChallengeManager.Instance.ActiveChallenges[i].GetSimpleDescriptionStringChallenge();
			}
			else
			{
				_missionTexts[i].text = ChallengeManager.Instance.ActiveChallenges[i].GetCompleteDescriptionStringChallenge();
			}
		}
	}

	public void InitializeScreen()
	{
		// _missionCheckImages and _missionTexts are indexed by challenge slot, so each must be at
		// least as long as ActiveChallenges.
		for (int i = 0; i < ChallengeManager.Instance.ActiveChallenges.Length; i++)
		{
			if (_missionCheckImages[i].gameObject != null)
			{
				_missionCheckImages[i].gameObject.SetActive(ChallengeManager.Instance.CompletedChallenges[i]);
			}
			if (!(_missionTexts[i] != null))
			{
				continue;
			}
			// A finished challenge shows its simple description even when the remaining count is
			// not zero, because the completed flag is checked as well.
			if (ChallengeManager.Instance.ActiveChallenges[i].GetRemainingChallenge() == 0 || ChallengeManager.Instance.CompletedChallenges[i])
			{
				_missionTexts[i].text = ChallengeManager.Instance.ActiveChallenges[i].GetSimpleDescriptionStringChallenge();
				continue;
			}
			if (ChallengeManager.Instance.ActiveChallenges[i].IsSingleRound() && SceneManager.GetActiveScene().name == "Menus")
			{
				_missionTexts[i].text = ChallengeManager.Instance.ActiveChallenges[i].GetSimpleDescriptionStringChallenge();
				continue;
			}
			_missionTexts[i].text = ChallengeManager.Instance.ActiveChallenges[i].GetCompleteDescriptionStringChallenge();
		}
		Reward reward = ChallengeManager.Instance.CalculateReward();
		if (_coinsImage != null && _gemsImage != null)
		{
			// Only Coins and Gems have icons; any other reward type hides both and logs an error.
			if (reward.type == Reward.RewardType.Coins)
			{
				_coinsImage.SetActive(value: true);
				_gemsImage.SetActive(value: false);
			}
			else if (reward.type == Reward.RewardType.Gems)
			{
				_coinsImage.SetActive(value: false);
				_gemsImage.SetActive(value: true);
			}
			else
			{
				_coinsImage.SetActive(value: false);
				_gemsImage.SetActive(value: false);
				UnityEngine.Debug.LogError("Uncontemplated case.");
			}
		}
		if (_rewardAmountText != null)
		{
			_rewardAmountText.text = reward.amount.ToString();
		}
		if (_redeemRewardButton != null)
		{
			// Clearing listeners first keeps repeated InitializeScreen calls from attaching
			// RedeemReward more than once.
			_redeemRewardButton.onClick.RemoveAllListeners();
			_redeemRewardButton.onClick.AddListener(RedeemReward);
		}
	}

	private void RedeemReward()
	{
		ChallengeManager.Instance.GetReward();
		// Rebuilding right after claiming updates the check marks and the reward to the manager's
		// new state.
		InitializeScreen();
	}

	public void ShowScreen()
	{
		// With clearStack true the back button closes this screen. HideScreen restores the
		// previous callback, so the two calls must stay paired.
		BackButtonHandler.Instance.AssignCallback(HideScreen, clearStack: true);
		base.gameObject.SetActive(value: true);
		InitializeScreen();
	}

	public void HideScreen()
	{
		BackButtonHandler.Instance.RestoreOldCallback();
		base.gameObject.SetActive(value: false);
	}

	private void Update()
	{
		// The challenge side is shown first in every frame and is replaced only when the waiting
		// condition holds. The panel therefore follows the manager's state without tracking it
		// separately.
		ShowChallengeSide();
		if (ChallengeManager.Instance.AwaitingNewSet() && ChallengeManager.Instance.AwaitingRefresh())
		{
			ShowWaitingSide();
			if (_redeemRewardText != null)
			{
				// The "{0}" format inserts the remaining-time string unchanged.
				_redeemRewardText.text = string.Format("{0}", ChallengeManager.Instance.GetTimeLeftString());
			}
		}
		if (_redeemRewardButton != null)
		{
			// The button is clickable only while a reward awaits redemption; this is evaluated
			// again every frame.
			bool interactable = ChallengeManager.Instance.AwaitingRedeem();
			_redeemRewardButton.interactable = interactable;
		}
	}

	private void ShowChallengeSide()
	{
		_challengeSide.SetActive(value: true);
		_waitingSide.SetActive(value: false);
	}

	private void ShowWaitingSide()
	{
		_challengeSide.SetActive(value: false);
		_waitingSide.SetActive(value: true);
	}
}
