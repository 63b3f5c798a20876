/*
 * Offers a dead character's revival for coins, with the price falling as the revival progresses.
 * The public Initialize stores the character and callbacks, loads its model, and then either sets
 * up the purchase options or, when the online clock is missing, shows a connect button and waits.
 * Update polls every frame: while waiting it retries setup, and while active it refreshes the
 * timer and cost and finishes the revival when the character turns alive on its own. On completion
 * the component either reveals its add-to-squad button or calls the revived callback, after a 2.5
 * second delay or immediately depending on _delayed.
 */
using System;
using Characters;
using System.Collections;
using Monetization;
using UnityEngine;
using UnityEngine.UI;

public class ReviveComponent : MonoBehaviour
{
	[SerializeField] private TextTimer _timer;
	[SerializeField] private PurchaseButton _reviveButton;
	[SerializeField] private Button _addToSquadButton;
	[SerializeField] private Button _reviveAllButton;

	[SerializeField] private ConnectToBackendButton _connectButton;
	[SerializeField] private GameObject _optionsParent;
	
	/// <summary>
	/// Used only when there is no add button; it selects the delayed or the immediate revived
	/// callback.
	/// </summary>
	[SerializeField] private bool _delayed = true;
	
	private CharacterLoader _characterLoader;

	private Action<CharacterData> _onCharacterRevived;
	private Action<CharacterData> _onCharacterAdded;

	private CharacterData _data;
	private Action _onActioCancelled;

	private bool _isComponentActive;
	private int _reviveCost;

	/// <summary>
	/// True while setup waits for the online clock; Update and OnServerTimeReturned retry setup
	/// while it is set.
	/// </summary>
	private bool _pendingForUpdate = false;
	/// <summary>
	/// Keeps Update from re-running setup every frame after the clock drops while the component is
	/// active.
	/// </summary>
	private bool _displayingOfflineWarning = false;
	
	public CharacterData Data
	{
		get { return _data; }
	}

	public bool IsComponentActive
	{
		set { _isComponentActive = value; }

		get { return _isComponentActive; }
	}

	public void Initialize(CharacterLoader pCharacterLoader, CharacterData pData, Action<CharacterData> pOnCharacterRevived,
		Action<CharacterData> pOnCharacterAdded = null, Action pOnActionCancelled = null)
	{
		if (_addToSquadButton != null)
			_addToSquadButton.gameObject.SetActive(false);

		_isComponentActive = true;
		_data = pData;
		_onCharacterAdded = pOnCharacterAdded;
		_onCharacterRevived = pOnCharacterRevived;
		_characterLoader = pCharacterLoader;

		_onActioCancelled = pOnActionCancelled;

		// Also cancels a pending delayed callback, which would otherwise fire with the newly
		// assigned _data.
		StopAllCoroutines(); //In case the user revived already someone here
        
		_characterLoader.LoadCharacterAsync(pData.id, CharacterLoader.CameraLayout.CharacterSelect, OnCharacterLoaded, FaceType.Worried);
		
		if (GameClock.Instance.IsOnlineClockAvailable())
		{
			Initialize();
		}
		else
		{
			_pendingForUpdate = true;
			_optionsParent.SetActive(false);
			_connectButton.gameObject.SetActive(true);
			_connectButton.OnBackEndConnected = OnServerTimeReturned;
		}
	}

	/// <summary>
	/// Ignores pValue; setup itself rechecks the clock and falls back to the offline view if it is
	/// still missing.
	/// </summary>
	private void OnServerTimeReturned(bool pValue)
	{
		if (_pendingForUpdate)
		{
			Initialize();
		}
	}
	
	private void Initialize()
	{
		_displayingOfflineWarning = false;
		if (GameClock.Instance.IsOnlineClockAvailable())
		{
			_connectButton.gameObject.SetActive(false);
			_optionsParent.SetActive(true);
			_pendingForUpdate = false;
			
			if (_addToSquadButton != null)
			{
				_addToSquadButton.onClick.RemoveAllListeners();
				_addToSquadButton.onClick.AddListener(OnAddButtonPressed);
			}

			if (_reviveAllButton != null)
			{
				// Revive-all is offered only when more than one character is dead.
				if (GameData.currentGameData.GetNumberOfCharactersDead() > 1)
					_reviveAllButton.gameObject.SetActive(true);
				else
					_reviveAllButton.gameObject.SetActive(false);
			}

			_reviveCost = GetReviveCost();

			_reviveButton.gameObject.SetActive(true);
			_reviveButton.Initialize(InventoryItemType.Coins, _reviveCost, NotificationPopup.SpecialSource.None,
				OnRevivePurchaseCompleted);
		}
		else
		{
			_displayingOfflineWarning = true;
			_pendingForUpdate = true;
			_optionsParent.SetActive(false);
			_connectButton.gameObject.SetActive(true);
			_connectButton.OnBackEndConnected = OnServerTimeReturned;
		}
	}
	
	private void OnCharacterLoaded(bool pResult)
	{
		if (pResult)
			_characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Defeated);
	}

	private int GetReviveCost()
	{
		// Base cost times the type multiplier, lowered linearly by progress and floored at 1. With
		// a base of 10 and a multiplier of 3 the cost is 30; progress 0.25 gives 22.5, cast to 22;
		// progress 1 gives 0, raised to 1.
		var cost = BackendGameData.Instance.GetIntKey((BackendGameData.Variables.BASE_REVIVAL_COST)) *
		           BackendGameData.Instance.GetIntKey(_data.characterType, BackendGameData.Variables.REVIVAL_COST_MULTIPLIER);

		CharacterAliveData charactedData = GameData.currentGameData.GetCharacterAliveData(_data.id);

		cost = (int) Mathf.Max(1, Mathf.Lerp(cost, 0, charactedData.CurrentProgress));

		return cost;
	}

	/// <summary>
	/// A failed purchase changes nothing. Analytics records the revive with a screen source taken
	/// from the current menu state.
	/// </summary>
	public void OnRevivePurchaseCompleted(bool pResult)
	{
		if (pResult)
		{
			OnReviveCompleted();

			string source = "HeroSelectionScreen";
			if (MenusController.Instance.CurrentState.GetStateName() != "HeroSelectionState")
				source = "SquadSelectionScreen";

			AnalyticsManager.Instance.CreateAndSubmitIngameTransaction(
				"Revive Single Pelratra",
				AnalyticsManager.ExpenseType.GRIND,
				"Coins",
				_reviveCost,
				AnalyticsManager.ExpenseType.OTHER,
				"Revive Single Pelratra",
				"Revive",
				1,
				source);
		}
	}

	/// <summary>
	/// This is the shared finish for a bought revival and for a character found alive in Update.
	/// Clearing _isComponentActive keeps Update from running it twice.
	/// </summary>
	public void OnReviveCompleted()
	{
		GameData.currentGameData.GetCharacterAliveData(_data.id).ReviveCharacter();

		_characterLoader.CharacterAnimationController.ResetCharacter();
		_characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Unlocked);
		_characterLoader.GetVisualCharacter().SetFace(FaceType.Happy);
		_isComponentActive = false;
		
		SaveLoadManager.Save(false);
		
		_reviveButton.gameObject.SetActive(false);

		GameManager.RecentlyRevivedIds.Add(_data.id);

		if (_addToSquadButton == null)
		{
			if (_delayed)
			{
				StartCoroutine(CallReviveRoutine());
			}
			else if (_onCharacterRevived != null)
			{
				_onCharacterRevived(_data);
			}
		}
		else
		{
			_addToSquadButton.gameObject.SetActive(true);
		}
	}

	public void DisableRevive()
	{
		_isComponentActive = false;
		_reviveButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the defeated pose again and calls the cancel callback after half a second.
	/// </summary>
	public void OnActionCancelled()
	{
		_characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Defeated);
		_isComponentActive = false;

		StartCoroutine(CallCancelRoutine());
	}

	private IEnumerator CallReviveRoutine()
	{
		yield return new WaitForSeconds(2.5f);

		if (_onCharacterRevived != null)
		{
			_onCharacterRevived(_data);
		}
	}

	private IEnumerator CallCancelRoutine()
	{
		yield return new WaitForSeconds(0.5f);

		if (_onActioCancelled != null)
		{
			_onActioCancelled();
		}
	}

	public void OnAddButtonPressed()
	{
		_characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Selected);

		if (_onCharacterAdded != null)
		{
			_onCharacterAdded(_data);
		}

		_isComponentActive = false;
	}

	private void Update()
	{
		if (_pendingForUpdate)
		{
			if (GameClock.Instance.IsOnlineClockAvailable())
			{
				Initialize();
			}
		}
		else
		{
			// While active and online, each frame shows the remaining time and reprices the button
			// from current progress.
			if (_isComponentActive)
			{
				if (GameClock.Instance.IsOnlineClockAvailable())
				{
					var charactedData = GameData.currentGameData.GetCharacterAliveData(_data.id);

					if (!charactedData.IsAlive)
					{
						_timer.SetTime(charactedData.TimeLeft);
						_reviveCost = GetReviveCost();
						_reviveButton.UpdateCost(_reviveCost);
					}
					else
					{
						OnReviveCompleted();
					}
				}
				else if(!_displayingOfflineWarning)
				{
					Initialize();
				}
			}
		}
		
	}

	/// <summary>
	/// Clears the character and both flags so Update has no work left.
	/// </summary>
	public void Hide()
	{
		_data = null;
		_isComponentActive = false;
		_pendingForUpdate = false;
	}
}
