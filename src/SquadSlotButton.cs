/*
 * Drives one squad slot on the squad selection screen, in one of three states: unlocked with an
 * optional character, purchasable through a show button that opens a buy-or-rent popup, or locked.
 * Initialize sets the state and wires the buttons. A successful buy or a rent unlocks the slot
 * through the inventory controller, saves, asks the owner to refresh the slots and then selects
 * this slot. Selection and deletion report the slot index through callbacks supplied by the owner,
 * and slot 0 hides its delete button while it holds a base character.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rays;

public class SquadSlotButton : MonoBehaviour {

    [SerializeField] SkuButton _buyButton;
    [SerializeField] ItemButtom _rentButton;
    [SerializeField] SquadSlotItem _selectButton;
    [SerializeField] Button _selectTrueButton;
    [SerializeField] Button _showButton; //Used to show the panel with the buy or rent button in the right workbench
    [SerializeField] Button _deleteButton;
    [SerializeField] Image _selectedSprite;
    [SerializeField] GameObject _lockedItem;

    [SerializeField] Monetization.MoneySkus _sku;
    [SerializeField] ColorSprite _colorSprite;
    [SerializeField] GameObject _rentBuyPopup;

    Action<int> _onButtonSelected;
    Action<int> _onItemDeleted;
    Action _updateSquadSlotsCallback;
    /// <summary>
    /// Index of this slot in the squad. Slot 0 is the first slot and gets extra delete-button
    /// rules.
    /// </summary>
    int _squadSlotIndex;
    /// <summary>
    /// Must be set through the property before the show button or a purchase is used, since both
    /// call into it.
    /// </summary>
    Characters.SquadSelectionComponent _squadSelectionComponent;

    public Characters.SquadSelectionComponent SquadSelectionComponent
    {
        set { _squadSelectionComponent = value; }
    }

    public int SquadSlotIndex
    {
        get
        {
            return _squadSlotIndex;
        }
    }

    public void Initialize(int pIndex, string pCharacterId, bool pIsUnlocked, bool pIsPurchasable, Action<int> pOnSelectionCallback, Action<int> pOnDeleteCallaback, Action pUpdateWorkBenchesCallback)
    {

        // A locked slot other than slot 0 is unlocked here when the player owns this slot's SKU or
        // the unlock-all SKU, so an owned slot is laid out as unlocked instead of purchasable.
        if (pIndex != 0 && !pIsUnlocked && (GameData.currentGameData.DidPurchaseSku(_sku) || GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_SQUAD_SLOT_UNLOCK_ALL)))
        {
            Monetization.InventoryController.Instance.PurchaseSquadSlot(pIndex);
            pIsUnlocked = true;
        }

        _onItemDeleted = pOnDeleteCallaback;
        _updateSquadSlotsCallback = pUpdateWorkBenchesCallback;
        _squadSlotIndex = pIndex;
        // All parts start hidden and are turned back on below for the chosen state, so a button
        // that is initialized again does not keep its previous state.
        _selectedSprite.gameObject.SetActive(false);
        _lockedItem.gameObject.SetActive(false);

        _deleteButton.onClick.RemoveAllListeners();
        _deleteButton.onClick.AddListener(OnDeleteButtonPressed);
        _selectTrueButton.onClick.RemoveAllListeners();
        _selectTrueButton.onClick.AddListener(OnDeleteButtonPressed);
        if (_showButton != null)
        {
            // Removed before adding, so each call of Initialize leaves one ShowBuyRentPopup handler.
            _showButton.onClick.RemoveListener(ShowBuyRentPopup);
            _showButton.onClick.AddListener(ShowBuyRentPopup);
        }

        if (_showButton != null)
        {
            _showButton.gameObject.SetActive(false);
        }
        _selectButton.gameObject.SetActive(false);
       
        _deleteButton.gameObject.SetActive(false);

        _onButtonSelected = pOnSelectionCallback;
        _colorSprite.ResetItem();

        if (pIsUnlocked) //Already bought or rented
        {

            if (_showButton != null)
            {
                _showButton.gameObject.SetActive(false);
            }
            _selectButton.gameObject.SetActive(true);
            // An empty id means an unlocked slot with no character in it.
            if (pCharacterId != string.Empty)
            {
                Characters.CharacterData characterData = CharactersDataSet.Instance.GetCharacter(pCharacterId);

                _selectButton.SetCharacter(characterData);
                _colorSprite.Initialize(characterData);
            }

            else
            {
                _selectButton.SetCharacter(null);
                _colorSprite.ResetItem();
            }

            _deleteButton.onClick.RemoveAllListeners();
            _deleteButton.onClick.AddListener(OnDeleteButtonPressed);
            _selectTrueButton.onClick.RemoveAllListeners();
            _selectTrueButton.onClick.AddListener(OnDeleteButtonPressed);
        }

        else if (pIsPurchasable) //Can be bought
        {
            _selectButton.gameObject.SetActive(false);
            if (_showButton != null)
            {
          
                _colorSprite.ResetItem();
               

                if (_rentButton != null)
                {
                    // Rent and buy completions are wired only when the slot is purchasable and has
                    // a show button; those buttons then call RentWorkBench or BuyWorkBench.
                    _rentButton.OnPurchaseCompleted = RentWorkBench;
                }

                if (_buyButton != null)
                {
                    _buyButton.OnPurchaseCompleted = BuyWorkBench;
                }

                _showButton.gameObject.SetActive(true);
            }
        }
        else //locked
        {
            _lockedItem.SetActive(true);
        }


        // Removed before adding, so repeat calls of Initialize do not make one click select the
        // slot more than once.
        _selectButton.GetComponent<Button>().onClick.RemoveListener(OnButtonSelected);
        _selectButton.GetComponent<Button>().onClick.AddListener(OnButtonSelected);
        // Keeps slot 0's delete button hidden when only one character is unlocked.
        if (_squadSlotIndex == 0 && GameData.currentGameData.GetTotalUnlockedCharacters() == 1)
        {
            _deleteButton.gameObject.SetActive(false);
        }
    }


    private void ShowBuyRentPopup()
    {
        _squadSelectionComponent.ShowBuyRentPopup(_squadSlotIndex);
    }

    /// <summary>
    /// Empties the slot locally, then reports its index so the owner can update the squad.
    /// </summary>
    private void OnDeleteButtonPressed()
    {
        SetData(null);
        _colorSprite.ResetItem();

        if (_onItemDeleted != null)
        {
            _onItemDeleted(_squadSlotIndex);
        }
    }

    /// <summary>
    /// A failed purchase only closes the popup. A successful one unlocks the slot, saves, lets the
    /// owner refresh the slots and selects this slot.
    /// </summary>
    public void BuyWorkBench(bool pPurchaseSucceeded)
    {

        if (pPurchaseSucceeded)
        {
            if (_showButton != null) {
                _showButton.gameObject.SetActive(false);
            }
            
            Monetization.InventoryController.Instance.PurchaseSquadSlot(_squadSlotIndex);
            SaveLoadManager.Save(true);
            // Needs the update callback passed to Initialize to be non-null, since it is invoked
            // without a check.
            _updateSquadSlotsCallback();
            _selectButton.gameObject.SetActive(true);
            _squadSelectionComponent.HideBuyRentPopup();
            OnButtonSelected();
        }

        else
        {
            _squadSelectionComponent.HideBuyRentPopup();
        }


    }

    public void RentWorkBench()
    {

        if (_showButton != null)
        {
            _showButton.gameObject.SetActive(false);
        }
        Monetization.InventoryController.Instance.RentSquadSlot(_squadSlotIndex);
      
        // Analytics uses a one-based slot number, so index 2 is reported as "Rent Squad Slot 3",
        // and the cost is read from the rent button.
        AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Rent Squad Slot " + (_squadSlotIndex + 1), AnalyticsManager.ExpenseType.GRIND, "Coins", _rentButton.GetCost(),
            AnalyticsManager.ExpenseType.OTHER,"Rent Squad Slot","Squad Slots", 1,"SquadSelectionScreen");
        // If a SKU covering this slot is owned, the rented slot is also recorded as purchased.
        if (GameData.currentGameData.DidPurchaseSku(_sku) || GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_SQUAD_SLOT_UNLOCK_ALL)) {
            Monetization.InventoryController.Instance.PurchaseSquadSlot(_squadSlotIndex);
        }
        SaveLoadManager.Save(true);
        _updateSquadSlotsCallback();
        _selectButton.gameObject.SetActive(true);
        _squadSelectionComponent.HideBuyRentPopup();
        OnButtonSelected();
    }

    /// <summary>
    /// The sound, the owner callback and the highlight run only when a selection callback was
    /// given. The delete button then appears if the slot holds a character, subject to the slot 0
    /// rule in ValidateDeleteButton.
    /// </summary>
    private void OnButtonSelected()
    {
        if (_onButtonSelected != null)
        {
            AudioManager.Instance.PlayAudio(AudioTracks.WorkbenchChangeButton, false, false, 1f, 1f);
            _onButtonSelected(_squadSlotIndex);
            _selectedSprite.gameObject.SetActive(true);
        }

        if (_selectButton.Data != null)
        {
            _deleteButton.gameObject.SetActive(true);
            ValidateDeleteButton();
        }
    }

    /// <summary>
    /// Passing null empties the slot and hides its delete button.
    /// </summary>
    public void SetData(Characters.CharacterData pData)
    {
        _selectButton.SetCharacter(pData);
        _colorSprite.Initialize(pData);
        if (pData != null)
        {
            _deleteButton.gameObject.SetActive(true);
            ValidateDeleteButton();
        }

        else
        {
            _deleteButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Slot 0 holding a base character never shows a delete button; in every other case the button
    /// is left as it is.
    /// </summary>
    private void ValidateDeleteButton() {
        if (_squadSlotIndex == 0 && _selectButton.Data != null && _selectButton.Data.characterType == Characters.CharacterType.Base) {
            _deleteButton.gameObject.SetActive(false);
        }
    }

    public Characters.CharacterData GetData()
    {
        return _selectButton.Data;
    }

    /// <summary>
    /// Unselecting hides the delete button only when the slot is empty or its character has an
    /// empty id; a filled slot keeps the button.
    /// </summary>
    public void UnSelect()
    {
        if (_selectButton.Data == null || _selectButton.Data.id == string.Empty)
        {
            _deleteButton.gameObject.SetActive(false);
        }
        _selectedSprite.gameObject.SetActive(false);
    }


    /// <summary>
    /// Selecting shows the delete button for any filled slot except slot 0 holding a base
    /// character; an empty slot leaves the button unchanged.
    /// </summary>
    public void Select()
    {
        _selectedSprite.gameObject.SetActive(true);
        if (_selectButton.Data != null)
        {
            if (_squadSlotIndex == 0 && _selectButton.Data.characterType == Characters.CharacterType.Base)
            {
                _deleteButton.gameObject.SetActive(false);
            }

            else
            {
                _deleteButton.gameObject.SetActive(true);
            }
        }
    }


}
