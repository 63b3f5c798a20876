/*
 * Runs a squad-picking screen built from a grid of unlocked characters, a row of squad slot
 * buttons, and popups for renting or buying slots and for reviving dead characters. LoadComponenet
 * resets everything, loads the grid, rebuilds the slots and pre-picks a default character for the
 * current game mode. It must run before the other entry points, because it creates
 * _selectedCharacters through GetSelectedCharacters. Picking a character in the grid does one of
 * three things: it focuses the slot the character already holds, adds a living character, or opens
 * the revive popup, whose callbacks lead back into OnCharacterAddedToSquad. _selectedCharacters is
 * the state shared by all of these, a list of ids whose index matches the slot index.
 * OnPlayButtonPressed copies that list into GameData.SquadSlots and passes it to _onSquadReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rays;
using Monetization;
using UnityEngine;
using UnityEngine.UI;

namespace Characters
{
	/// <summary>
	/// Pairs a screen state with an object; UpdateLayout activates every object whose state equals
	/// the current one and deactivates the rest.
	/// </summary>
	[Serializable]
	public class SquadComponentLayout
	{
		[SerializeField] public SquadComponentState state;
		[SerializeField] public GameObject visualObject;
		
	}

    public class SquadSelectionComponent : MonoBehaviour
	{
		[SerializeField] protected CharactersGrid _grid;

		/// <summary>
		/// Character ids packed from slot 0 upward: entry i is shown on _squadButtons[i] and
		/// written to SquadSlots[i] when play is pressed.
		/// </summary>
		protected List<string> _selectedCharacters;

		/// <summary>
		/// Fired with the selected list only when play is pressed with at least one character;
		/// assigned through OnSquadReady.
		/// </summary>
		public Action<List<string>> _onSquadReady;

		[SerializeField] protected Button _squadReadyButton;
		[SerializeField] protected GameObject _reviveAllContainer;

		[SerializeField] protected List<SquadSlotButton> _squadButtons;

		[SerializeField] protected CharacterLoader _characterLoader;
		
		[SerializeField] protected SquadComponentLayout[] _layouts;

		[SerializeField] protected AddToSquadComponent _addToSquadComponent;
		[SerializeField] protected ReviveComponent _reviveComponent;

		[SerializeField] private GemTreeButton[] _gemButtons;

		[SerializeField] private UIStatusRefresher[] _statusRefreshers;

		[SerializeField] protected GameObject _rentBuyPopup;
		[SerializeField] protected Button _closeRentBuyPopup;

		[SerializeField] protected GameObject _revivePopup;
		[SerializeField] protected Button _closeRevivePopup;

		[SerializeField] protected List<GameObject> _rentSingleSlotButtons;
		[SerializeField] protected List<GameObject> _buySingleSlotButtons;
		[SerializeField] protected GameObject _buyAllSlotsButtonGO;
		[SerializeField] protected Button _buyAllSlotsButton;

		/// <summary>
		/// The slot last focused by UpdateSquadSlot; OnCharacterAddedToSquad writes into this
		/// slot's index.
		/// </summary>
		private SquadSlotButton _selectedSquadButton;

		private SquadComponentState _currentState;

		public Action<List<string>> OnSquadReady
		{
			set { _onSquadReady = value; }
		}

		[SerializeField] protected GameObject _ingameOption;
		[SerializeField] protected GameObject _homeOption;

		public Action _onQuitCompoenent;
		
		private enum BonusColorsOrder
		{
			CommonRed,CommonBlue,CommonGreen,
			RareRed,RareBlue,RareGreen,
			EpicRed, EpicBlue, EpicGreen,
			Legendary,Master
		}
		
		private enum BonusOrder
		{
			Common, Rare, Epic, Legendary, Master
		}

		/// <summary>
		/// Narrows the unlocked characters the grid enables by game mode: MissionStarter keeps
		/// Base, MissionEasy Common, MissionMedium Rare, MissionHard Epic plus Legendary, and the
		/// debug flag keeps Base through Legendary. For any other mode the grid is left as loaded.
		/// </summary>
		private void SetFiltersLock()
		{
			if (DebugManager.Instance != null && DebugManager.Instance.DisableRarityFilter)
			{
				_grid.DisableAllUnlockedCharacters();

				_grid.EnableCharacters(TypeFilter.Base);
				_grid.EnableCharacters(TypeFilter.Common);
				_grid.EnableCharacters(TypeFilter.Rare);
				_grid.EnableCharacters(TypeFilter.Epic);
				_grid.EnableCharacters(TypeFilter.Legendary);
				
				return;
			}
			
			if (GameManager.currentGameMode == GameMode.MissionStarter)
			{
				_grid.DisableAllUnlockedCharacters();

				_grid.EnableCharacters(TypeFilter.Base);
			}
			else if (GameManager.currentGameMode == GameMode.MissionEasy)
			{
				_grid.DisableAllUnlockedCharacters();

				_grid.EnableCharacters(TypeFilter.Common);
			}
			else if (GameManager.currentGameMode == GameMode.MissionMedium)
			{
				_grid.DisableAllUnlockedCharacters();

				_grid.EnableCharacters(TypeFilter.Rare);
			}
			else if (GameManager.currentGameMode == GameMode.MissionHard)
			{
				_grid.DisableAllUnlockedCharacters();

				_grid.EnableCharacters(TypeFilter.Epic);
				_grid.EnableCharacters(TypeFilter.Legendary);
			}
			
		}

		/// <summary>
		/// Refreshes the grid first and then reapplies the mode restriction to the refreshed state.
		/// </summary>
		public void UpdateComponent()
		{
			_grid.UpdateCharactersState();
			SetFiltersLock();
		}
		
		public void LoadComponenet(bool pIsIngame)
		{
			// OnReviveCompleted adds ids to this set, so it starts empty for each load.
			GameManager.RecentlyRevivedIds.Clear();
			
			for (int i = 0; i < _buySingleSlotButtons.Count; i++)
			{
				// Each single-slot purchase button refreshes its product data and reports
				// completion to OnPurchaseOfSlotComplete.
				_buySingleSlotButtons[i].GetComponent<SkuButton>().RefreshData();
				_buySingleSlotButtons[i].GetComponent<SkuButton>().OnPurchaseCompleted = OnPurchaseOfSlotComplete;
			}

			for (int i = 0; i < _squadButtons.Count; i++)
			{
				_squadButtons[i].SquadSelectionComponent = this;
			}
			
			_buyAllSlotsButtonGO.GetComponent<SkuButton>().RefreshData();
			_buyAllSlotsButtonGO.GetComponent<SkuButton>().OnPurchaseCompleted = OnPurchaseOfSlotComplete;
			// Removing the listener before adding it keeps repeated loads from stacking duplicate
			// handlers.
			_closeRentBuyPopup.onClick.RemoveListener(HideBuyRentPopup);
			_closeRentBuyPopup.onClick.AddListener(HideBuyRentPopup);
			_closeRevivePopup.onClick.RemoveListener(HideRevivePopup);
			_closeRevivePopup.onClick.AddListener(HideRevivePopup);

			GameData.currentGameData.ClearRentedCharacters();

			UpdateBackButton(pIsIngame);

			GameData.currentGameData.ClearNotRentedSpaces();

			// Marking both subcomponents inactive stops OnDeleteItemOnSquadButton from
			// re-highlighting a character left over from an earlier session.
			_addToSquadComponent.IsComponentActive = false;
			_reviveComponent.IsComponentActive = false;

			// Loads every unlocked character of any type and color; SetFiltersLock then disables
			// those the mode does not allow.
			_grid.LoadCharacters(CharactersDataSet.Instance.GetCharacters(LockFilter.Unlocked, TypeFilter.All, ColorFilter.All));
			_grid.OnCharacterSelected = OnCharacterSelected;

			SetFiltersLock();

			// RemoveAllListeners keeps exactly one play handler.
			_squadReadyButton.onClick.RemoveAllListeners();
			_squadReadyButton.onClick.AddListener(OnPlayButtonPressed);
			
			
			// Rebuilds _selectedCharacters with at most one default character. This must come
			// before ReloadSquadSlots, which reads the list. previousList is the same list object,
			// not a copy.
			List<string> previousList = GetSelectedCharacters();

			ReloadSquadSlots();

			_grid.UpdateSelection(previousList, false);
			
			// Slot 0 is focused first, then SelectNextFreeSlot may move the focus. For example,
			// with one default character it moves to slot 1 if
			// SquadSlots[1].IsAvailableForCharacter, otherwise the focus stays on slot 0.
			UpdateSquadSlot(0);
			HideBuyRentPopup();
			HideRevivePopup();

			SelectNextFreeSlot();

			RefreshGemStatus();

			RefreshRefreshers();

			// Highlights the remembered SelectedCharacterId in the grid if it is in the squad,
			// otherwise the first squad member.
			if (previousList.Count > 0)
			{
				if (previousList.Contains(GameData.currentGameData.SelectedCharacterId))
				{
					_grid.SelectOption(GameData.currentGameData.SelectedCharacterId);
				}
				else
				{
					_grid.SelectOption(previousList[0]);
				}
			}
			
			UpdateLayout(SquadComponentState.Initial);
		}

		/// <summary>
		/// A successful purchase rebuilds the slots so the new slot's availability shows, and
		/// closes the popup; a failed one leaves the popup open.
		/// </summary>
		private void OnPurchaseOfSlotComplete(bool pPurchaseSucceded)
		{
			if (pPurchaseSucceded)
			{
				ReloadSquadSlots();
				HideBuyRentPopup();
			}
		}

		/// <summary>
		/// Calls RestoreOldCallback whether or not the popup was open, including the unconditional
		/// call in LoadComponenet.
		/// </summary>
		public void HideBuyRentPopup()
		{
			BackButtonHandler.Instance.RestoreOldCallback();
			_rentBuyPopup.SetActive(false);
		}

		public void ShowBuyRentPopup(int pSlotIndex)
		{
			// The early return prevents assigning the back-button callback twice for one popup.
			if (_rentBuyPopup.activeSelf)
				return;

			_rentBuyPopup.SetActive(true);
			ShowCorrectRentButton(pSlotIndex);
			ShowCorrectBuyButtons();

			BackButtonHandler.Instance.AssignCallback(HideBuyRentPopup, true);
		}

		public void HideRevivePopup()
		{
			BackButtonHandler.Instance.RestoreOldCallback();
			_revivePopup.SetActive(false);
		}

		public void ShowRevivePopup()
		{
			if (_revivePopup.activeSelf)
				return;

			_revivePopup.SetActive(true);

			BackButtonHandler.Instance.AssignCallback(HideRevivePopup, true);
		}

		/// <summary>
		/// pSlotIndex is offset by one against the rent buttons: slot 1 shows rent button 0, so the
		/// index must be at least 1.
		/// </summary>
		private void ShowCorrectRentButton(int pSlotIndex)
		{
			for (int i = 0; i < _rentSingleSlotButtons.Count; i++)
			{
				_rentSingleSlotButtons[i].SetActive(false);
			}

			_rentSingleSlotButtons[pSlotIndex - 1].SetActive(true);
		}

		/// <summary>
		/// Finds the highest purchased slot from index 1 upward, leaving 0 if none. With four slots
		/// and slots 1 and 2 purchased, index is 2, so buy-all is hidden and only buy button 2 is
		/// shown. If the last slot is purchased, no button is changed.
		/// </summary>
		private void ShowCorrectBuyButtons()
		{
			int index = 0;

			for (int i = 1; i < GameData.currentGameData.SquadSlots.Count; i++)
			{
				if (GameData.currentGameData.SquadSlots[i].WasPurchased)
				{
					index = i;
				}
			}

			if (index < GameData.currentGameData.SquadSlots.Count - 1)
			{
				if (index == 0)
				{
					_buyAllSlotsButtonGO.SetActive(true);
				}
				else
				{
					_buyAllSlotsButtonGO.SetActive(false);
				}

				for (int i = 0; i < _buySingleSlotButtons.Count; i++)
				{
					_buySingleSlotButtons[i].SetActive(false);
				}

				_buySingleSlotButtons[index].SetActive(true);
			}
		}

		/// <summary>
		/// The next free slot equals the number of selected characters because the list is packed
		/// from slot 0. For example, two selected means slot 2, which is focused only if a button
		/// exists for it and GameData allows a character there.
		/// </summary>
		public bool SelectNextFreeSlot()
		{
			//Get next free slot
			
			int index = _selectedCharacters.Count;

			if (index < _squadButtons.Count && GameData.currentGameData.SquadSlots[index].IsAvailableForCharacter)
			{
				UpdateSquadSlot(index);
				return true;
			}

			return false;
		}

		/// <summary>
		/// A character already in the squad only refocuses its slot and restores the grid marks. A
		/// living one is added and remembered as SelectedCharacterId. A dead one is loaded and
		/// handed to the revive popup with callbacks that continue into adding.
		/// </summary>
		private void OnCharacterSelected(CharacterData pData)
		{
			if (!ValidateSquadSelection(pData))
			{
				_grid.UpdateSelection(_selectedCharacters, false);
				return;
			}
			
			if (GameData.currentGameData.GetCharacterAliveData(pData.id).IsAlive)
			{
				OnCharacterAddedToSquad(pData);
				GameData.currentGameData.SelectedCharacterId = pData.id;
			}
			else
			{
				_characterLoader.LoadCharacterAsync(pData.id, CharacterLoader.CameraLayout.ScoreCard);
				_reviveComponent.Initialize(_characterLoader, pData, OnCharacterRevived, OnCharacterAddedToSquad);
				ShowRevivePopup();
			}
			
			_grid.SelectCharacter(pData.id, true);
			_grid.UpdateSelection(_selectedCharacters, false);
		}

		/// <summary>
		/// After a revival the add-to-squad view takes over; confirming there calls
		/// OnCharacterAddedToSquad.
		/// </summary>
		private void OnCharacterRevived(CharacterData pData)
		{
			UpdateLayout(SquadComponentState.Adding);
			_addToSquadComponent.Initialize(_characterLoader, pData, OnCharacterAddedToSquad);
		}
		
		/// <summary>
		/// Slot i shows character i only when its GameData slot IsAvailable and the list reaches
		/// index i. SquadSlots is indexed for every button, so it needs at least as many entries as
		/// there are buttons.
		/// </summary>
		private void SetSlotsAccordingToSelectedCharacters()
		{
			for (int i = 0; i < _squadButtons.Count; i++)
			{
				if (GameData.currentGameData.SquadSlots[i].IsAvailable && i < _selectedCharacters.Count)
				{
					_squadButtons[i].SetData(CharactersDataSet.Instance.GetCharacter(_selectedCharacters[i]));
				}
				else
				{
					_squadButtons[i].SetData(null);
				}
				
			}
		}

		/// <summary>
		/// If a next free slot exists it is focused and the id is appended, so the following write
		/// stores the same id at that index. For example, with two selected, slot 2 is focused, the
		/// list grows to three, and entry 2 is set again. With no free slot, for example a full
		/// squad of four, the id replaces the character in the already focused slot.
		/// </summary>
		private void OnCharacterAddedToSquad(CharacterData pData)
		{
			HideRevivePopup();
			
			if (SelectNextFreeSlot())
			{
				_selectedCharacters.Add(pData.id);
			}
			
			if (_selectedSquadButton != null)
			{
				_selectedCharacters[_selectedSquadButton.SquadSlotIndex] = pData.id;
				_selectedSquadButton.SetData(pData);
			}
			
			UpdateLayout(SquadComponentState.Initial);

			_grid.UpdateSelection(_selectedCharacters, false);

			SetSlotsAccordingToSelectedCharacters();
			
			// Moves the focus on to the slot after the new member, if that slot is free.
			SelectNextFreeSlot();
		}

		/// <summary>
		/// Matches by reference against each button's data. A match focuses that slot, closes both
		/// subcomponents, returns to the Initial layout and rejects the pick.
		/// </summary>
		private bool ValidateSquadSelection(CharacterData pData)
		{
			for (int i = 0; i < _squadButtons.Count; i++)
			{
				if (_squadButtons[i].GetData() == pData)
				{
					UpdateSquadSlot(i);
					_reviveComponent.Hide();
					_addToSquadComponent.Hide();
					UpdateLayout(SquadComponentState.Initial);
					return false;
				}
			}

			return true;
		}

		public void OnPlayButtonPressed()
		{
			if (_selectedCharacters != null && _selectedCharacters.Count > 0)
			{
				// Only the first Count slots are assigned; later SquadSlots keep their previous
				// characters.
				for (int i = 0; i != _selectedCharacters.Count; i++)
				{
					GameData.currentGameData.SquadSlots[i].AssignCharacter(_selectedCharacters[i]);
				}

				if (_onSquadReady != null)
				{
					_onSquadReady(_selectedCharacters);
				}
			}
			else
			{
				// An empty or null list shows a localized warning and does not fire the callback.
				NotificationPopup.Instance.ShowOkPopUp(LocalizationManager.Instance.GetTranslation("NO_SQUAD_SELECTED_POPUP"), NotificationImageType.Warning, true);
			}

		}

		private List<string> GetSelectedCharacters()
		{

				
			if(_selectedCharacters == null)
			{
				_selectedCharacters = new List<string>();
			}

			// After this Clear the list is always empty, so the mode-based seeding below always
			// runs.
			_selectedCharacters.Clear();

			if (_selectedCharacters.Count == 0)
			{
				List<CharacterData> characters = null;

				// Seeds the first alive unlocked character of the mode's type: Common, Rare, or
				// Epic falling back to Legendary and then Master. Other modes return an empty
				// list.
				if (GameManager.currentGameMode == GameMode.MissionEasy)
				{
					characters = CharactersDataSet.Instance.GetCharactersAlife(LockFilter.Unlocked, TypeFilter.Common);
				}
				else if (GameManager.currentGameMode == GameMode.MissionMedium)
				{
					characters = CharactersDataSet.Instance.GetCharactersAlife(LockFilter.Unlocked, TypeFilter.Rare);
				}
				else if (GameManager.currentGameMode == GameMode.MissionHard)
				{
					characters = CharactersDataSet.Instance.GetCharactersAlife(LockFilter.Unlocked, TypeFilter.Epic);

					if (characters == null || characters.Count == 0)
					{
						characters = CharactersDataSet.Instance.GetCharactersAlife(LockFilter.Unlocked, TypeFilter.Legendary);
					}

					if (characters == null || characters.Count == 0)
					{
						characters = CharactersDataSet.Instance.GetCharactersAlife(LockFilter.Unlocked, TypeFilter.Master);
					}

				}

				if (characters != null && characters.Count > 0)
				{
					_selectedCharacters.Add(characters[0].id);
				}
			}

			return _selectedCharacters;
		}

		/// <summary>
		/// pIndex must be a valid button index. Data is refreshed only for slots the list reaches;
		/// other buttons keep whatever they show.
		/// </summary>
		public void UpdateSquadSlot(int pIndex)
		{
			UnSelectAllButtons();

			if (pIndex < _selectedCharacters.Count)
			{
				_squadButtons[pIndex].SetData(CharactersDataSet.Instance.GetCharacter(_selectedCharacters[pIndex]));
			}

			_squadButtons[pIndex].Select();

			_selectedSquadButton = _squadButtons[pIndex];
		}

		private void UnSelectAllButtons()
		{
			for (int i = 0; i != _squadButtons.Count; i++)
			{
				_squadButtons[i].UnSelect();
			}
		}

		private void ReloadSquadSlots()
		{
			// With a single unlocked character, every slot after the first gets notPurchased set
			// to false.
			bool onlyOneCharacter = GameData.currentGameData.GetTotalUnlockedCharacters() == 1;
			
			// Iterates exactly four times, so at least four buttons and four GameData slots are
			// needed. notPurchased is true for slot 0, and for any later slot only when the
			// previous slot IsAvailable and more than one character is unlocked.
			for (int i = 0; i != 4; i++)
			{
				bool notPurchased = true;

				if (i != 0)
				{
					if (!GameData.currentGameData.SquadSlots[i - 1].IsAvailable)
						notPurchased = false;

					if (onlyOneCharacter)
						notPurchased = false;
				}

				
				if (_selectedCharacters != null && i < _selectedCharacters.Count)
				{
					_squadButtons[i].Initialize(i,
						_selectedCharacters[i],
						GameData.currentGameData.SquadSlots[i].IsAvailable,
						notPurchased,
						UpdateSquadSlot,
						OnDeleteItemOnSquadButton,ReloadSquadSlots);
				}
				else
				{
					_squadButtons[i].Initialize(i,
						string.Empty,
						GameData.currentGameData.SquadSlots[i].IsAvailable,
						notPurchased,
						UpdateSquadSlot,
						OnDeleteItemOnSquadButton,ReloadSquadSlots);
				}

			}

		}

		public void OnReviveAllButtonPressed()
		{
			StoreManager.Instance.ShowCustomStore(CustomStoreComponent.StoreType.PelratraRevivals);
		}

		/// <summary>
		/// RemoveAt shifts later ids down so the list stays packed. For example, deleting index 1
		/// from [a,b,c] gives [a,c]: slot 1 then shows c, slot 2 empties, and SelectNextFreeSlot
		/// focuses slot 2.
		/// </summary>
		public void OnDeleteItemOnSquadButton(int pIndex)
		{
			UnSelectAllButtons();

			_squadButtons[pIndex].Select();

			if (pIndex < _selectedCharacters.Count && _selectedCharacters[pIndex] != null)
			{
				_selectedCharacters.RemoveAt(pIndex);
			}

			SetSlotsAccordingToSelectedCharacters();
			
			_grid.UpdateSelection(_selectedCharacters, false);
			SelectNextFreeSlot();

			// Keeps a pending add or revive choice highlighted in the grid after the squad marks
			// are redrawn.
			if (_addToSquadComponent.IsComponentActive)
			{
				_grid.SelectCharacter(_addToSquadComponent.Data.id, true);
			}
			else if (_reviveComponent.IsComponentActive)
			{
				_grid.SelectCharacter(_reviveComponent.Data.id, true);
			}
		}

		/// <summary>
		/// Several layouts sharing a state are all shown. The revive-all button is refreshed here
		/// because its visibility depends on the state.
		/// </summary>
		public void UpdateLayout(SquadComponentState pState)
		{
			_currentState = pState;

			for (int i = 0; i != _layouts.Length; i++)
			{
				if (_layouts[i].state == _currentState)
				{
					_layouts[i].visualObject.SetActive(true);
				}
				else
				{
					_layouts[i].visualObject.SetActive(false);
				}
			}
			
			UpdateReviveAllButton();
		}

		private void UpdateReviveAllButton()
		{
			// Shown only in the Initial state and only when more than one character is dead.
			if (_currentState == SquadComponentState.Initial &&
				GameData.currentGameData.GetNumberOfCharactersDead() > 1)
			{
				_reviveAllContainer.SetActive(true);
			}
			else
			{
				_reviveAllContainer.SetActive(false);
			}
		}

		public void UpdateBackButton(bool pIsIngame)
		{
			if (pIsIngame)
			{
				_homeOption.SetActive(false);
				_ingameOption.SetActive(true);
			}
			else
			{
				_ingameOption.SetActive(false);
				_homeOption.SetActive(true);
			}
		}

		public Action OnQuitCompoenent
		{
			get { return _onQuitCompoenent; }
			set { _onQuitCompoenent = value; }
		}

		public void OnQuitComponentButtonPressed()
		{
			if (_onQuitCompoenent != null)
			{
				_onQuitCompoenent();
			}
		}
		
		/// <summary>
		/// Marks all four slots purchased and fills each with a fixed character id.
		/// </summary>
		public void SetTestEnvironment()
		{
			GameData.currentGameData.SquadSlots[0].WasPurchased = true;
			GameData.currentGameData.SquadSlots[0].AssignCharacter("rc1");
			GameData.currentGameData.SquadSlots[1].WasPurchased = true;
			GameData.currentGameData.SquadSlots[1].AssignCharacter("rc2");
			GameData.currentGameData.SquadSlots[2].WasPurchased = true;
			GameData.currentGameData.SquadSlots[2].AssignCharacter("rc3");
			GameData.currentGameData.SquadSlots[3].WasPurchased = true;
			GameData.currentGameData.SquadSlots[3].AssignCharacter("rc4");
		}

		private void RefreshGemStatus()
		{
		}

		/// <summary>
		/// Asks each status refresher to refresh its status.
		/// </summary>
		private void RefreshRefreshers()
		{
			for (int i = 0; i < _statusRefreshers.Length; i++)
			{
				_statusRefreshers[i].RefreshStatus();
			}
		}

		/// <summary>
		/// Hides every single-slot rent and buy button; the buy-all button is left as it is.
		/// </summary>
		public void DisableAllButtonsRentBuy()
		{
			for (int i = 0; i < _rentSingleSlotButtons.Count; i++)
			{
				_rentSingleSlotButtons[i].SetActive(false);
			}

			for (int i = 0; i < _buySingleSlotButtons.Count; i++)
			{
				_buySingleSlotButtons[i].SetActive(false);
			}
		}

	}

}
