/*
 * Runs the merge screen: the player fills every slot from a TreeCharactersGrid, and the merge
 * button then checks for a free workbench, enough coins and single-copy warnings before merging.
 * AddItem and RemoveItem keep per-color and per-type counts, which GetColorWinner and
 * GetTypeWinner turn into weighted random draws, and ExecuteMerge picks a random character
 * matching both. UpdateMergeButtonState swaps the button's click handler so that the merge flow
 * starts only once no slot is empty. CompleteMerge then records analytics, fixes the selected
 * character if needed, saves, and hands the result to the dice or roulette visualization.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MergePanel : MonoBehaviour
{
    [SerializeField]
    private MergeButton[] _mergeButtons = default(MergeButton[]);
    [SerializeField]
    private Button _mergeButton = default(Button);
    [SerializeField]
    private NewCharacterPanel _resultPanel = default(NewCharacterPanel);
    [SerializeField]
    private RouletteVisualization _rouletteVisualization = default(RouletteVisualization);
    /// <summary>
    /// Fallback selected character id, used when the player has no unlocked character left of the
    /// selected one's type.
    /// </summary>
    private const string BASE_CUBE_ID = "base";

    /// <summary>
    /// Chooses between MergeDiceLogic and _rouletteVisualization in every show and hide call below.
    /// </summary>
    public bool useDiceVisualization = true;

	public NewCharacterPanel ResultPanel { get { return _resultPanel; } }

    private TreeCharactersGrid _selectingPanel = default(TreeCharactersGrid);
    /// <summary>
    /// Index of the first empty slot, or -1 when all slots are filled; refreshed through
    /// FindNextSpot.
    /// </summary>
    private int _currentIndex = 0;
    private CharacterMenuState _parent = default(CharacterMenuState);
    /// <summary>
    /// Static, so the choice made in the single-copy warning popup is shared by all panels for the
    /// rest of the session; nothing here saves it.
    /// </summary>
    private static bool _dontAskAgainPopup = false;
    /// <summary>
    /// One-based workbench id, remembered between showing the purchase popup and its completion
    /// callback.
    /// </summary>
    private int _possiblePurchaseWorkbench = 0;

    /// <summary>
    /// Counts of slotted characters per color and per type. They are kept as floats and truncated
    /// to int when the weighted draw lists are built, and a key is removed when its count reaches
    /// zero.
    /// </summary>
    private Dictionary<Characters.CharacterColor, float> _colorCharacters = new Dictionary<Characters.CharacterColor, float>();
    private Dictionary<Characters.CharacterType, float> _typeCharacters = new Dictionary<Characters.CharacterType, float>();

    // Use this for initialization
    void Awake()
    {
        // Each slot needs its parent before any press, so that removing a character reports back
        // to RemoveCharacter.
        for (int i = 0; i < _mergeButtons.Length; ++i)
        {
            _mergeButtons[i].Initialize(this);
        }
    }

    /// <summary>
    /// True as soon as any slot's character id has fewer than two cards in the current game data;
    /// the loop stops at that slot.
    /// </summary>
    private bool HasOnlyOneCopy()
    {
        bool foundOnlyCopy = false;
        for (int index = 0; index < _mergeButtons.Length && !foundOnlyCopy; index++)
        {
            int n_cards = GameData.currentGameData.GetNumberOfCards(_mergeButtons[index].Data.id);
            if ( n_cards < 2 )
            {
                foundOnlyCopy = true;
            }
        }

        return foundOnlyCopy;
    }

    /// <summary>
    /// Builds the localized names of all slots with fewer than two cards, joined with ", ", by
    /// looking up each displayName plus "Key". Slots are checked separately, so a character in two
    /// such slots is named twice; for example, two qualifying slots give "NameA, NameB".
    /// </summary>
    private string GetOneCopyNames()
    {
        StringBuilder onlyCopyNames = new StringBuilder();
        int onlyCopyCount = 0;

        for (int index = 0; index < _mergeButtons.Length; index++)
        {
            int n_cards = GameData.currentGameData.GetNumberOfCards(_mergeButtons[index].Data.id);
            if (n_cards < 2)
            {
                if (onlyCopyCount > 0)
                    onlyCopyNames.Append(", ");

                onlyCopyNames.Append(LocalizationManager.Instance.GetTranslation(_mergeButtons[index].Data.displayName + "Key"));
                onlyCopyCount++;
            }
        }
        return onlyCopyNames.ToString();
    }

    private void OnLackingCharactersMergePressed()
    {
        string message = LocalizationManager.Instance.GetTranslation("MISSING_CHARACTERS_MERGE");
        NotificationPopup.Instance.ShowOkPopUp(message, Monetization.NotificationImageType.None);
    }

    /// <summary>
    /// The checks run in order: a free workbench, then enough coins for the Merge cost, then the
    /// single-copy warning unless the player chose not to be asked again. With no free workbench,
    /// the player is offered the cheapest purchasable workbench, or is told that all of them are
    /// busy.
    /// </summary>
    private void OnMergeButtonPressed()
    {
        if (Monetization.InventoryController.Instance.AreWorkBenchsFree())
        {
            if (Monetization.InventoryController.Instance.CanAfford(Monetization.InventoryController.Instance.GetItemCost(Monetization.SkuItemType.Merge), Monetization.InventoryItemType.Coins))
            {
                if (HasOnlyOneCopy())
                {
                    if( !_dontAskAgainPopup )
                    {
                        string longWarning = LocalizationManager.Instance.GetTranslation("MERGE_LONG_WARNING");
                        // The merge is deferred to the popup, which receives CompleteMerge and
                        // ChangeKeepShowing as its callbacks.
                        NotificationPopup.Instance.ShowYesNoAskAgainPopUp(string.Format(longWarning, GetOneCopyNames()), Monetization.NotificationImageType.None, true, _dontAskAgainPopup, CompleteMerge, null, ChangeKeepShowing);
                    }
                    else
                    {
                        CompleteMerge();
                    }
                }
                else
                {
                    CompleteMerge();
                }
            }
            else
            {
                string message = LocalizationManager.Instance.GetTranslation("NO_COINS_WANT_TO_GO_STORE");
                NotificationPopup.Instance.ShowYesNoPopUp(message, Monetization.NotificationImageType.Coins, true, GoToStore, null);
            }
        }
        else if (Monetization.InventoryController.Instance.HasPurchaseableWorkbenches())
        {
            ShowPurchaseWorkbenchPopup();
        }
        else
        {
            string message = LocalizationManager.Instance.GetTranslation("MACHINES_BUSY_NOT_REMAINING");
            NotificationPopup.Instance.ShowOkPopUp(message, Monetization.NotificationImageType.None);
        }
    }

    private void ShowPurchaseWorkbenchPopup()
    {
        //Get Cheapest available
        Monetization.SkuItemType[] workBenchTypes = new Monetization.SkuItemType[3] { Monetization.SkuItemType.Workbench1, Monetization.SkuItemType.Workbench2, Monetization.SkuItemType.Workbench3 };

        int id = Monetization.InventoryController.Instance.CheapestPurchaseableWorkbench();
        Monetization.SkuItemType workBenchType = Monetization.SkuItemType.None;
        // An id of zero or less shows no popup.
        if (id > 0)
        {
            // The id is stored before it is decremented, and that stored value is what
            // OnWorkbenchPurchaseComplete later passes to UnlockWorkbench.
            _possiblePurchaseWorkbench = id;
            id--;
            workBenchType = workBenchTypes[id];
            int itemCost = Monetization.InventoryController.Instance.GetSkuReference(workBenchType).cost;
            Monetization.InventoryItemType itemCostType = Monetization.InventoryController.Instance.GetSkuReference(workBenchType).costType;

            string message = LocalizationManager.Instance.GetTranslation("MACHINES_BUSY_REMAINING");
            NotificationPopup.Instance.ShowPurchaseOrder(message, Monetization.InventoryController.GetNotificationTypeFromInventoryItem(itemCostType), itemCostType, itemCost, OnWorkbenchPurchaseComplete, null);
        }
    }

    /// <summary>
    /// Unlocks the workbench and saves first, then repeats the coin and single-copy checks of
    /// OnMergeButtonPressed; if no workbench is free it does nothing further.
    /// </summary>
    private void OnWorkbenchPurchaseComplete()
    {
        Monetization.InventoryController.Instance.UnlockWorkbench(_possiblePurchaseWorkbench);

        SaveLoadManager.Save();

        if (Monetization.InventoryController.Instance.AreWorkBenchsFree())
        {
            if (Monetization.InventoryController.Instance.CanAfford(Monetization.InventoryController.Instance.GetItemCost(Monetization.SkuItemType.Merge), Monetization.InventoryItemType.Coins))
            {
                if (HasOnlyOneCopy())
                {
                    if (!_dontAskAgainPopup)
                    {
                        string longWarning = LocalizationManager.Instance.GetTranslation("MERGE_LONG_WARNING");
                        NotificationPopup.Instance.ShowYesNoAskAgainPopUp(string.Format(longWarning, GetOneCopyNames()), Monetization.NotificationImageType.None, true, _dontAskAgainPopup, CompleteMerge, null, ChangeKeepShowing);
                    }
                    else
                    {
                        CompleteMerge();
                    }
                }
                else
                {
                    CompleteMerge();
                }
            }
            else
            {
                string message = LocalizationManager.Instance.GetTranslation("NO_COINS_WANT_TO_GO_STORE");
                NotificationPopup.Instance.ShowYesNoPopUp(message, Monetization.NotificationImageType.Coins, true, GoToStore, null);
            }
        }
    }

    private void GoToStore()
    {
        // OnMergeButtonPressed is handed to the store screen as its callback, so the merge checks
        // can start again from the top.
        StoreManager.Instance.ShowStoreScreen(OnMergeButtonPressed, StorePopup.StoryType.Coins);
    }

    public void ChangeKeepShowing(bool pValue)
    {
        _dontAskAgainPopup = pValue;
    }

    public void CompleteMerge()
    {
        // A null result means no character matched the drawn type and color; returning here skips
        // the events, analytics and saving.
        Characters.CharacterData mergeResult = ExecuteMerge();
        if (mergeResult == null)
            return;
        Messenger.Broadcast(DodgeEventType.MergedCharacter);
        Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.MergeButton);
        AnalyticsMergedCharacter(mergeResult);

        // If the selected character's card count is now zero, the selection falls back to the
        // first unlocked character of the same type, or to BASE_CUBE_ID when there is none.
        if (GameData.currentGameData.GetNumberOfCards(GameData.currentGameData.SelectedCharacterId) == 0)
        {
            string newSelectedCharacterId = string.Empty;
            var unlockedCharacters = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, GameData.currentGameData.SelectedCharacter.characterType);
            if (unlockedCharacters.Count > 0)
            {
                newSelectedCharacterId = unlockedCharacters[0].id;
            }
            else
            {
                newSelectedCharacterId = BASE_CUBE_ID;
            }
            GameData.currentGameData.SelectedCharacterId = newSelectedCharacterId;
        }

        SaveLoadManager.Save();

        //Did all the characters that were merged hsare the same id?
        string allSameIds = string.Empty;
        // The first slot's id becomes the reference, and the loop stops at the first id that
        // differs; for ids A, A, B, A it stops at the third slot and no event is sent.
        bool doAllHaveSameId = true;
        for (int i = 0; i < _mergeButtons.Length; i++)
        {
            if (allSameIds == string.Empty)
                allSameIds = _mergeButtons[i].Data.id;
            else if (allSameIds != _mergeButtons[i].Data.id)
            {
                doAllHaveSameId = false;
                break;
            }
        }
        if (doAllHaveSameId)
            Messenger.Broadcast(DodgeEventType.MergedFourSame);

        // Both visualizations receive the slots and the result, and the slot images are disabled
        // afterwards.
        if (useDiceVisualization)
        {
            MergeDiceLogic.Instance.InitializeVisualization(this, _mergeButtons, mergeResult, Monetization.InventoryController.Instance.GetItemCost(Monetization.SkuItemType.Merge));
        }
        else
        {
            _rouletteVisualization.InitializeVisualization(this, _mergeButtons, mergeResult);
        }

        for (int i = 0; i < _mergeButtons.Length; i++)
        {
            _mergeButtons[i].DisableCubeImage();
        }

        SaveLoadManager.Save();
	}





	/// <summary>
	/// Reads slots 0 to 3 directly, so _mergeButtons must hold at least four slots, each with data.
	/// </summary>
	private void AnalyticsMergedCharacter(Characters.CharacterData pMergeResult)
	{
		Dictionary<string, object> eventParameters = new Dictionary<string, object>();

		eventParameters.Add("resultingCharacter", pMergeResult.id);
		eventParameters.Add("resultingCharacterRarity", pMergeResult.characterType.ToString());
		eventParameters.Add("resultingCharacterColor", pMergeResult.colorType.ToString());
        eventParameters.Add("mergedCharacterName1", _mergeButtons[0].Data.id);
        eventParameters.Add("mergedCharacterRarity1", _mergeButtons[0].Data.characterType.ToString());
        eventParameters.Add("mergedCharacterColor1", _mergeButtons[0].Data.colorType.ToString());
        eventParameters.Add("mergedCharacterName2", _mergeButtons[1].Data.id);
        eventParameters.Add("mergedCharacterRarity2", _mergeButtons[1].Data.characterType.ToString());
        eventParameters.Add("mergedCharacterColor2", _mergeButtons[1].Data.colorType.ToString());
        eventParameters.Add("mergedCharacterName3", _mergeButtons[2].Data.id);
        eventParameters.Add("mergedCharacterRarity3", _mergeButtons[2].Data.characterType.ToString());
        eventParameters.Add("mergedCharacterColor3", _mergeButtons[2].Data.colorType.ToString());
        eventParameters.Add("mergedCharacterName4", _mergeButtons[3].Data.id);
        eventParameters.Add("mergedCharacterRarity4", _mergeButtons[3].Data.characterType.ToString());
        eventParameters.Add("mergedCharacterColor4", _mergeButtons[3].Data.colorType.ToString());

		AnalyticsManager.Instance.CreateAndSubmitEvent("mergedCharacter", eventParameters);
	}

	public void GotoWorkshop()
    {
        MenusController.Instance.ChangeState("WorkShopMenuState");
    }

    /// <summary>
    /// Hides whichever visualization useDiceVisualization selects, then notifies the parent;
    /// SetParentReference must have been called before this.
    /// </summary>
    public void OnResultsPanelClosed(bool pNewCharacter)
    {
        if (useDiceVisualization)
        {
            MergeDiceLogic.Instance.Hide();
        }
        else
        {
            _rouletteVisualization.Hide();
        }
        _parent.OnMergeCompleted();
    }

    public void SetParentReference(CharacterMenuState pParent)
    {
        _parent = pParent;
    }

    /// <summary>
    /// Opens an empty panel: the tallies are cleared, the slots are reset without notifying the
    /// panel, and the merge button is wired to the missing-characters message.
    /// </summary>
    public void Initialize(TreeCharactersGrid pSelectingPanel)
    {
        _colorCharacters.Clear();
        _typeCharacters.Clear();

        _selectingPanel = pSelectingPanel;
        if (useDiceVisualization)
        {
            MergeDiceLogic.Instance.Hide();
        }
        else
        {
            _rouletteVisualization.Hide();
        }

        for (int i = 0; i < _mergeButtons.Length; ++i)
        {
            _mergeButtons[i].ResetButton();
        }
        UpdateMergeButtonState();
        _mergeButton.onClick.RemoveAllListeners();

        _mergeButton.onClick.AddListener(OnLackingCharactersMergePressed);
    }

    /// <summary>
    /// Opens the panel with pData in the first slot, after switching the grid to merge mode for
    /// that character; the tallies are cleared first, so the new slot is the only count.
    /// </summary>
    public void Initialize(Characters.CharacterData pData, TreeCharactersGrid pSelectingPanel)
    {
        _colorCharacters.Clear();
        _typeCharacters.Clear();

        _selectingPanel = pSelectingPanel;
		_selectingPanel.ChangeToMergeMode(pData);

		if (useDiceVisualization)
        {
            MergeDiceLogic.Instance.Hide();
        }
        else
        {
            _rouletteVisualization.Hide();
        }

        for (int i = 0; i < _mergeButtons.Length; ++i)
        {
            _mergeButtons[i].ResetButton();
        }

        AddCharacter(pData);
        UpdateMergeButtonState();
    }

    /// <summary>
    /// Goes through each slot's RemoveCharacter, so the tallies and grid selection are updated
    /// through RemoveCharacter below.
    /// </summary>
    public void ResetPanels()
    {
        for (int i = 0; i < _mergeButtons.Length; ++i)
        {
            _mergeButtons[i].RemoveCharacter();
        }
    }

    /// <summary>
    /// Returns the lowest empty slot index, or -1 when all slots are filled, so gaps left by
    /// removals are filled before later slots.
    /// </summary>
    public int FindNextSpot()
    {
        for (int i = 0; i < _mergeButtons.Length; ++i)
        {
            if (!_mergeButtons[i].HasCharacter)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// A missing key starts at 1; for example, adding two characters of the same color gives that
    /// color a count of 2.
    /// </summary>
    public void AddItem(Characters.CharacterData pData)
    {
        if (_colorCharacters.ContainsKey(pData.colorType))
        {
            _colorCharacters[pData.colorType]++;
        }
        else
        {
            _colorCharacters.Add(pData.colorType, 1);
        }

        if (_typeCharacters.ContainsKey(pData.characterType))
        {
            _typeCharacters[pData.characterType]++;
        }
        else
        {
            _typeCharacters.Add(pData.characterType, 1);
        }
    }

    public void RemoveItem(Characters.CharacterData pData)
    {
        // Null data or an unknown key is ignored, and a count that reaches zero removes its key so
        // that it no longer appears in the draws.
        if (_colorCharacters != null && pData != null && _colorCharacters.ContainsKey(pData.colorType))
        {
            _colorCharacters[pData.colorType]--;
            if (_colorCharacters[pData.colorType] == 0)
            {
                _colorCharacters.Remove(pData.colorType);
            }
        }

        if (_typeCharacters != null && pData != null && _typeCharacters.ContainsKey(pData.characterType))
        {
            _typeCharacters[pData.characterType]--;
            if (_typeCharacters[pData.characterType] == 0)
            {
                _typeCharacters.Remove(pData.characterType);
            }
        }
    }

    /// <summary>
    /// Fills the lowest empty slot and returns true, or returns false when every slot is taken.
    /// </summary>
    public bool AddCharacter(Characters.CharacterData pData)
    {
        AddItem(pData);
        _currentIndex = FindNextSpot();
        if (_currentIndex != -1)
        {
            _mergeButtons[_currentIndex].AddCharacter(pData);
            ActivateNextSpot();

            UpdateMergeButtonState();

            return true;
        }
        else
        {
            Debug.Log("Merge is full");
            UpdateMergeButtonState();
            return false;
        }
    }

    public void RemoveCharacter(Characters.CharacterData pData)
    {
        RemoveItem(pData);
        // Called from a slot's RemoveCharacter; the grid button is unselected so that the grid no
        // longer shows the character as chosen.
        if (_selectingPanel != null)
            _selectingPanel.UnselectButton(pData);
        ActivateNextSpot();

        UpdateMergeButtonState();
    }

    /// <summary>
    /// With a free slot, the grid accepts selections again; with none, grid selection is disabled
    /// so that no further character can be picked until a slot empties.
    /// </summary>
    private void ActivateNextSpot()
    {
        DisableAllFocusImages();

        _currentIndex = FindNextSpot();
        if (_currentIndex != -1)
        {
            _mergeButtons[_currentIndex].ActivateFocusImage();
            if (_selectingPanel != null)
                _selectingPanel.DisableSelection = false;
        }
        else
        {
            if (_selectingPanel != null)
                _selectingPanel.DisableSelection = true;
        }
    }

    private void DisableAllFocusImages()
    {
        for (int i = 0; i < _mergeButtons.Length; ++i)
        {
            _mergeButtons[i].DisableFocusImage();
        }
    }

    /// <summary>
    /// Listeners are cleared before one is added, so exactly one handler is bound: the
    /// missing-characters message while any slot is empty, and the merge flow once all slots are
    /// filled.
    /// </summary>
    private void UpdateMergeButtonState()
    {
        for (int i = 0; i < _mergeButtons.Length; ++i)
        {
            if (!_mergeButtons[i].HasCharacter)
            {
                _mergeButton.onClick.RemoveAllListeners();

                _mergeButton.onClick.AddListener(OnLackingCharactersMergePressed);
                return;
            }
        }

        _mergeButton.onClick.RemoveAllListeners();
        _mergeButton.onClick.AddListener(OnMergeButtonPressed);
    }

    /// <summary>
    /// Weighted draw: each color appears in the list as many times as its count, so counts of 3 and
    /// 1 give four entries and a 3 in 4 chance for the first color. The tally must not be empty, or
    /// indexing the empty list throws.
    /// </summary>
    public Characters.CharacterColor GetColorWinner()
    {
        List<Characters.CharacterColor> list = new List<Characters.CharacterColor>();
        foreach (KeyValuePair<Characters.CharacterColor, float> pair in _colorCharacters)
        {
            for (int i = 0; i != (int)pair.Value; ++i)
            {
                list.Add(pair.Key);
            }
        }

        return list[Random.Range(0, list.Count)];
    }

    public Characters.CharacterType GetTypeWinner()
    {
        List<Characters.CharacterType> list = new List<Characters.CharacterType>();
        foreach (KeyValuePair<Characters.CharacterType, float> pair in _typeCharacters)
        {
            for (int i = 0; i != (int)pair.Value; ++i)
            {
                list.Add(pair.Key);
            }
        }

        // The type is drawn the same way as the color, then passed through UpgradeType before it
        // is returned.
        return Characters.CharacterData.UpgradeType(list[Random.Range(0, list.Count)]);
    }

    public Characters.CharacterData ExecuteMerge()
    {
        Characters.CharacterType characterType = GetTypeWinner();
        Characters.CharacterColor characterColor = GetColorWinner();

        // Searches locked and unlocked characters alike for the drawn type filter and color, then
        // picks one of them uniformly at random.
        List<Characters.CharacterData> charList = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.All, CharactersDataSet.GetFilterFromCharacterType(characterType), characterColor);

        if (charList.Count > 0)
        {
            return charList[Random.Range(0, charList.Count)];
        }
        else
        {
            Debug.LogError("Merge throw no result");
            return null;
        }
    }
}
