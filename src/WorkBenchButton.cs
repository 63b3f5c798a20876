/*
 * Sets up one workbench slot as unlocked, purchasable or locked, and reports selection by index to
 * its owner. Initialize shows the select cube (with the bench's current character if it is busy),
 * the buy button, or the locked marker. A completed purchase runs UnlockWorkBench, which unlocks
 * the bench in the inventory, reports gem spending, saves, refreshes all benches through the
 * callback, and selects this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Characters;
using Monetization;
using Rays;

public class WorkBenchButton : MonoBehaviour {

    [SerializeField]
    private ItemButtom _buyButton;

    [SerializeField]
    private WorkBenchCube _selectButton;

    [SerializeField]
    private Image _selectedSprite;

	[SerializeField]
	private GameObject _lockedItem;

    [SerializeField]
    private RectTransform _fingerPosition;

    private Action<int> _onButtonSelected;
    private Action _updateWorkBenchesCallback;
    private int _workbenchIndex;
    private bool _isUnlocked;
    private bool _isPurchaseable;

    public bool IsUnlocked { get { return _isUnlocked; } }
    public bool IsPurchaseable { get { return _isPurchaseable; } }
    public RectTransform FingerPosition { get { return _fingerPosition; } }

    public void Initialize(int pIndex, bool pIsUnlocked, bool pIsPurchasable, Action<int> pOnSelectionCallback, Action pUpdateWorkBenchesCallback)
    {
        _isUnlocked = pIsUnlocked;
        _isPurchaseable = pIsPurchasable;
        _updateWorkBenchesCallback = pUpdateWorkBenchesCallback;
        _workbenchIndex = pIndex;
        // Everything is hidden first, so a reused button shows only the state chosen below.
        _selectedSprite.gameObject.SetActive(false);
		_lockedItem.gameObject.SetActive(false);

        if (_buyButton != null)
        {
            _buyButton.gameObject.SetActive(false);
        }
        _selectButton.gameObject.SetActive(false);

        _onButtonSelected = pOnSelectionCallback;

        if (pIsUnlocked)
        {
            if (_buyButton != null)
            {
                _buyButton.gameObject.SetActive(false);
            }
            _selectButton.gameObject.SetActive(true);

            // A busy bench shows the character it is working on, while an idle one passes null to
            // the cube.
            if (GameData.currentGameData.Workbenches[pIndex].IsBusy)
            {
                CharacterData data = CharactersDataSet.Instance.GetCharacter(GameData.currentGameData.Workbenches[pIndex].CurrentCharacter);
                _selectButton.Initilize(data);
            }
            else
            {
                _selectButton.Initilize(null);
            }
        }
        else if (pIsPurchasable)
        {
            _selectButton.gameObject.SetActive(false);
            if (_buyButton != null)
            {
                // UnlockWorkBench runs when the buy button invokes this callback.
                _buyButton.OnPurchaseCompleted = UnlockWorkBench;
                _buyButton.gameObject.SetActive(true);
            }
        }
        else
        {
			_lockedItem.SetActive(true);
        }
		_selectButton.GetComponent<Button>().onClick.AddListener(OnButtonSelected);
    }

    public void UnlockWorkBench()
    {
        if (_buyButton != null)
        {
            _buyButton.gameObject.SetActive(false);
        }

        InventoryController.Instance.UnlockWorkbench(_workbenchIndex);

        int cost = _buyButton.GetCost();
        InventoryItemType costType = _buyButton.GetCostType();

        if (costType == InventoryItemType.Gems)
        {
            // Indexes are zero-based, so index 1 is reported as Slot 2. Index 0, indexes above 3
            // and non-gem costs send no event.
            if(_workbenchIndex == 1)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Workshop Slot 2", AnalyticsManager.ExpenseType.PREMIUM, "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Slot 2", "Workshop Slot", 1, "WorkshopScreen");
            }
            else if(_workbenchIndex == 2)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Workshop Slot 3", AnalyticsManager.ExpenseType.PREMIUM, "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Slot 3", "Workshop Slot", 1, "WorkshopScreen");
            }
            else if(_workbenchIndex == 3)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Workshop Slot 4", AnalyticsManager.ExpenseType.PREMIUM, "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Slot 4", "Workshop Slot", 1, "WorkshopScreen");
            }
        }
        SaveLoadManager.Save();

        // Lets the owner rebuild all benches before this one is shown as selected.
        _updateWorkBenchesCallback();

		_selectButton.gameObject.SetActive(true);
		// Selecting the newly bought bench passes its index to the selection callback and shows
		// the highlight.
		OnButtonSelected();
    }

    private void OnButtonSelected()
    {
        // Without a selection callback a click does nothing, not even the sound or the highlight.
        if (_onButtonSelected != null)
        {
            Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.WorkbenchChangeButton);
            _onButtonSelected(_workbenchIndex);
            _selectedSprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// UnSelect and Select let the owner move the highlight without firing the selection callback.
    /// </summary>
    public void UnSelect()
    {
        _selectedSprite.gameObject.SetActive(false);
    }

    public void Select()
    {
        _selectedSprite.gameObject.SetActive(true);
    }
}
