/*
 * Drives a store button for one money SKU. LoadSku looks up the SKU data, fills the title,
 * description, cost and icons through LoadData, and wires the button's click to
 * OnPurchaseButtonPressed. A press either sends a real-money purchase to PurchasesManager, which
 * reports back through OnStoreReturned, or spends in-game currency directly and finishes in
 * OnIngamePurchaseSucceded. Durable and starter-kit SKUs are recorded as purchased, and
 * RefreshVisuals swaps between two visual groups based on that record.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Monetization;

public class SkuButton : MonoBehaviour
{
    private int _purchaseCost;

    [SerializeField]
    private Text _costText;
    [SerializeField]
    private Text _titleText;
    [SerializeField]
    private Text _descriptionText;
    [SerializeField]
    private Image _skuImage;
    [SerializeField]
    private Image _skuCostIcon;
    [SerializeField]
    private MoneySkus _skuType;
    [SerializeField]
    private bool _initializeOnAwake;
    [SerializeField]
    private Notifications.NotificationType _notificationType;

    /// <summary>
    /// Shown while a durable or starter-kit SKU is not yet owned; RefreshVisuals swaps it with
    /// _butVisuals.
    /// </summary>
    [SerializeField]
    private GameObject _buyVisuals;

    /// <summary>
    /// Shown in place of _buyVisuals once the saved game lists this SKU as purchased.
    /// </summary>
    [SerializeField]
    private GameObject _butVisuals;

    /// <summary>
    /// Set by LoadSku. Every method except OnPurchaseButtonPressed reads it without a null check,
    /// so LoadSku or RefreshData must run before them.
    /// </summary>
    private Sku _sku;

    /// <summary>
    /// Replaced on every LoadSku call, so a LoadSku call without a callback clears one that was set
    /// earlier through OnPurchaseCompleted.
    /// </summary>
    private Action<bool> _onPurchaseCompleted;
	
    public Action<bool> OnPurchaseCompleted
    {
        get
        {
            return _onPurchaseCompleted;
        }
        set
        {
            _onPurchaseCompleted = value;
        }
    }

    /// <summary>
    /// Changing this does not reload the button; call RefreshData afterwards to apply it.
    /// </summary>
    public MoneySkus SkuType
    {
        get
        {
            return _skuType;
        }
        set
        {
            _skuType = value;
        }
    }

    public void RefreshData()
    {
        // Passes no callback, so this also clears _onPurchaseCompleted.
        LoadSku(_skuType);
    }

    private LocalizedText _localizedTitle;
    private void SetTitleText()
    {
        // Adds a LocalizedText to the title object on first use and reuses it afterwards. The SKU
        // title is given to it as a translation key instead of being written to the label
        // directly.
        if(_localizedTitle == null)
        {
            _localizedTitle = _titleText.gameObject.AddComponent<LocalizedText>();
        }
        _localizedTitle.TextKey = _sku.title;
    }

    private LocalizedText _localizedDesc;
    private void SetDescText()
    {
        // The description label is optional, unlike the title and cost labels, which are used
        // without a check.
        if(_descriptionText != null)
        {
            if (_localizedDesc == null)
            {
                _localizedDesc = _descriptionText.gameObject.AddComponent<LocalizedText>();
            }
            _localizedDesc.TextKey = _sku.description;
        }
    }

    public void LoadData()
    {
        SetTitleText();
        SetDescText();
        _costText.text = _sku.GetLocalizedCost();

        if (_skuImage != null)
        {
            // Hides the image when the inventory has no sprite for this SKU, so no empty image is
            // shown.
            _skuImage.sprite = InventoryController.Instance.GetMoneySkuImage(_sku.moneySku);
            if (_skuImage.sprite == null)
            {
                _skuImage.gameObject.SetActive(false);
            }
            else
            {
                _skuImage.gameObject.SetActive(true);
            }
        }

        if (_skuCostIcon != null)
        {
            // The currency icon is hidden for real-money SKUs and shown for SKUs that cost in-game
            // currency.
            if (_sku.costType == InventoryItemType.Money)
            {
                _skuCostIcon.gameObject.SetActive(false);
            }
            else
            {
                _skuCostIcon.gameObject.SetActive(true);
            }
        }
    }

	public void LoadSku(MoneySkus pSku, Action<bool> pOnPurchaseCompleted = null)
    {
        _sku = SkusData.Instance.GetSku(pSku);

        LoadData();

        _onPurchaseCompleted = pOnPurchaseCompleted;

		// Removing listeners before adding one keeps repeated LoadSku calls from stacking several
		// purchase handlers on the same button.
		GetComponent<Button>().onClick.RemoveAllListeners();

        RefreshVisuals();

        GetComponent<Button>().onClick.AddListener(OnPurchaseButtonPressed);
    }

    public void RefreshVisuals()
    {
        // Both visual groups must be assigned, and only durable or starter-kit SKUs change them;
        // consumable SKUs leave them as they are.
        if (_butVisuals != null && _buyVisuals != null)
        {
            if (_sku.durable || _sku.rewardType == InventoryItemType.StarterKit)
            {
                if (GameData.currentGameData.DidPurchaseSku(_sku.moneySku))
                {
                    _butVisuals.SetActive(true);
                    _buyVisuals.SetActive(false);
                }
                else
                {
                    _butVisuals.SetActive(false);
                    _buyVisuals.SetActive(true);
                }
            }
        }
    }

    public virtual void OnPurchaseButtonPressed()
    {
        if (_sku != null)
        {
            // Durable and starter-kit SKUs can be bought only once. A repeat press shows a notice
            // and returns before any purchase starts.
            if (_sku.durable || _sku.rewardType == InventoryItemType.StarterKit)
            {
                if (GameData.currentGameData.DidPurchaseSku(_sku.moneySku))
                {
                    NotificationPopup.Instance.ShowOkPopUp("You already have this product.", NotificationImageType.Success);
                    return;
                }
            }

            if (_sku.costType == InventoryItemType.Money)
            {
                if (PurchasesManager.Instance != null)
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        // PurchasesManager reports the outcome by calling OnStoreReturned with the
                        // transaction details.
                        PurchasesManager.Instance.BuyProductID(_sku.GetId(), OnStoreReturned);
                    }
                    else
                    {
                        NotificationPopup.Instance.ShowOkPopUp("No internet connection detected", NotificationImageType.Error);
                    }
                }
                else
                {
                    // Reports the failure through the same path as a store result. The error popup
                    // and the false callback therefore appear only if a completion callback is
                    // set.
                    OnStoreReturned(false, "Purchase manager has not been initialized", string.Empty, string.Empty, string.Empty);
                }
            }
            else
            {
                int cost = -1;
                // If the cost string does not parse, the press has no effect.
                if (int.TryParse(_sku.cost, out cost))
                {
                    // The cost is deducted here and the reward is granted afterwards in
                    // OnIngamePurchaseSucceded. For example, a Coins cost of "50" that CanAfford
                    // accepts subtracts 50 coins, then adds rewardValue of rewardType.
                    if (InventoryController.Instance.CanAfford(cost, _sku.costType))
                    {
                        InventoryController.Instance.UpdateInventory(-cost, _sku.costType, "General Purchase", "Purchase");
                        OnIngamePurchaseSucceded();
                    }
                    else if (_sku.costType == InventoryItemType.Gems)
                    {
                        // Reached when CanAfford refuses: opens the gem store with the required
                        // amount. For cost types other than Gems or Coins, nothing happens.
                        StoreManager.Instance.ShowCustomStore(CustomStoreComponent.StoreType.Gems, cost, null);
                    }
                    else if (_sku.costType == InventoryItemType.Coins)
                    {
                        StoreManager.Instance.ShowCustomStore(CustomStoreComponent.StoreType.Coins, cost, null);
                    }
                }
            }
        }
    }

    public void OnIngamePurchaseSucceded()
    {
        Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.PurchaseGems);
        // Grants the reward after OnPurchaseButtonPressed has already taken the cost; the Save
        // call below stores both changes together.
        InventoryController.Instance.UpdateInventory(_sku.rewardValue, _sku.rewardType, "Purchase with ingame currency", "Purchase");
        if (_onPurchaseCompleted != null)
        {
            _onPurchaseCompleted(true);
        }

        string message = LocalizationManager.Instance.GetTranslation("PURCHASE_COMPLETE");
        NotificationPopup.Instance.ShowOkPopUp(message, NotificationImageType.Success);

        SaveLoadManager.Save();
    }

    public void OnIngamePurchaseFailed()
    {
        // Only notifies the callback; no popup is shown and the inventory is not changed.
        if (_onPurchaseCompleted != null)
        {
            _onPurchaseCompleted(false);
        }
    }

    /// <summary>
    /// On success it reports analytics, then either records a durable purchase or grants the
    /// reward, notifies, and saves. On failure it shows pMessage only when a callback is set.
    /// RefreshVisuals runs in both cases, so a durable SKU that was just bought switches to its
    /// owned visuals.
    /// </summary>
    public void OnStoreReturned(bool pResult, string pMessage, string pTransactionID, string pTransactionReceipt, string pRecieptSignature)
    {
        if (pResult)
        {
            if(_sku.costType == InventoryItemType.Money)
            {
                // Price and currency for analytics come from the store's product data, not from
                // _sku.cost.
                string currency = PurchasesManager.Instance.GetProductCurrency(_sku.GetId());
                float price = (float)PurchasesManager.Instance.GetProductPrice(_sku.GetId());

                if (_sku.rewardType == InventoryItemType.Gems)
                {
                    AnalyticsManager.Instance.CreateAndSubmitRealTransaction(pTransactionID, pTransactionReceipt, pRecieptSignature, _sku.title, currency, price, AnalyticsManager.ExpenseType.PREMIUM, "Gems", string.Empty, _sku.rewardValue, MenusController.Instance.CurrentState.GetStateName(), AnalyticsManager.SaleType.PURCHASE);
                }
                else if (_sku.rewardType == InventoryItemType.Chests)
                {
                    AnalyticsManager.Instance.CreateAndSubmitRealTransaction(pTransactionID, pTransactionReceipt, pRecieptSignature, _sku.title, currency, price, AnalyticsManager.ExpenseType.OTHER, "Chests", "Chests", _sku.rewardValue, MenusController.Instance.CurrentState.GetStateName(), AnalyticsManager.SaleType.PURCHASE);
                }
                else if (_sku.rewardType == InventoryItemType.SquadSlot || _sku.rewardType == InventoryItemType.AllSquadSlots)
                {
                    // Squad slot SKUs are told apart by the serialized _skuType rather than by
                    // _sku, and each one is reported with a quantity of 1.
                    if (_skuType == MoneySkus.SKU_SQUAD_SLOT2)
                    {
                        AnalyticsManager.Instance.CreateAndSubmitRealTransaction(pTransactionID, pTransactionReceipt, pRecieptSignature, "Buy Squad Slot 2", currency, price, AnalyticsManager.ExpenseType.OTHER, "Buy Squad Slot", "Squad Slots", 1, MenusController.Instance.CurrentState.GetStateName(), AnalyticsManager.SaleType.PURCHASE);
                    }
                    else if (_skuType == MoneySkus.SKU_SQUAD_SLOT3)
                    {
                        AnalyticsManager.Instance.CreateAndSubmitRealTransaction(pTransactionID, pTransactionReceipt, pRecieptSignature, "Buy Squad Slot 3", currency, price, AnalyticsManager.ExpenseType.OTHER, "Buy Squad Slot", "Squad Slots", 1, MenusController.Instance.CurrentState.GetStateName(), AnalyticsManager.SaleType.PURCHASE);

                    }
                    else if (_skuType == MoneySkus.SKU_SQUAD_SLOT4)
                    {
                        AnalyticsManager.Instance.CreateAndSubmitRealTransaction(pTransactionID, pTransactionReceipt, pRecieptSignature, "Buy Squad Slot 4", currency, price, AnalyticsManager.ExpenseType.OTHER, "Buy Squad Slot", "Squad Slots", 1, MenusController.Instance.CurrentState.GetStateName(), AnalyticsManager.SaleType.PURCHASE);

                    }
                    else if (_skuType == MoneySkus.SKU_SQUAD_SLOT_UNLOCK_ALL)
                    {
                        AnalyticsManager.Instance.CreateAndSubmitRealTransaction(pTransactionID, pTransactionReceipt, pRecieptSignature, "Buy All Squad Slots", currency, price, AnalyticsManager.ExpenseType.OTHER, "Buy All Squad Slots", "Squad Slots", 1, MenusController.Instance.CurrentState.GetStateName(), AnalyticsManager.SaleType.PURCHASE);
                    }
                    else
                    {
                        // Only logs that this SKU has no analytics branch; the reward is still
                        // granted below.
                        Debug.LogError("Added a transaction thats not being reported to DDNA");
                    }
                }
                else if (_sku.rewardType == InventoryItemType.DoubleCoins)
                {
                    AnalyticsManager.Instance.CreateAndSubmitRealTransaction(pTransactionID, pTransactionReceipt, pRecieptSignature, "Double Coins", currency, price, AnalyticsManager.ExpenseType.OTHER, "Double Coins", "Double Coins", 1, MenusController.Instance.CurrentState.GetStateName(), AnalyticsManager.SaleType.PURCHASE);
                }
                else if (_sku.rewardType == InventoryItemType.StarterKit)
                {
                    AnalyticsManager.Instance.CreateAndSubmitRealTransaction(pTransactionID, pTransactionReceipt, pRecieptSignature, "Starter Kit", currency, price, AnalyticsManager.ExpenseType.OTHER, "Starter Kit", "Starter Kit", 1, MenusController.Instance.CurrentState.GetStateName(), AnalyticsManager.SaleType.PURCHASE);
                }
                else
                {
                    Debug.LogError("Added a transaction thats not being reported to DDNA");
                }
            }
            else if(_sku.costType == InventoryItemType.Gems)
            {
                int cost = -1;
                // Gem-cost purchases are reported only when they buy coins and the cost string
                // parses as an integer.
                if (_sku.rewardType == InventoryItemType.Coins && int.TryParse(_sku.cost, out cost))
                {
                    AnalyticsManager.Instance.CreateAndSubmitIngameTransaction(_sku.title, AnalyticsManager.ExpenseType.PREMIUM, "Gems", cost, AnalyticsManager.ExpenseType.GRIND, "Coins", string.Empty, _sku.rewardValue, MenusController.Instance.CurrentState.GetStateName());
                }
            }

            // Durable and starter-kit SKUs are recorded by id, so later presses and RefreshVisuals
            // treat them as owned. Durable SKUs other than the starter kit get nothing beyond this
            // record in this method, while all other SKUs get rewardValue of rewardType.
            if (_sku.durable || _sku.rewardType == InventoryItemType.StarterKit)
            {
                if (_sku.rewardType == InventoryItemType.StarterKit)
                {
                    // Starter kit contents are 200 coins, 100 gems and one random rare red
                    // character. StarterKitSkuButton shows the same two amounts.
                    InventoryController.Instance.UpdateInventory(200, InventoryItemType.Coins);
                    InventoryController.Instance.UpdateInventory(100, InventoryItemType.Gems);
                    int result = InventoryController.Instance.UnlockWorkbench();
                    var type = Characters.CharacterType.Rare;
                    var color = Characters.CharacterColor.Red;
                    var character = CharactersDataSet.Instance.GetRandomCharacterToUnlock(Characters.LockFilter.All, type, color, true);

                    // A result of -1 unlocks the character at once and shows it. Any other value
                    // is used as an index into Workbenches, and that workbench starts working on
                    // the character.
                    if (result == -1)
                    {
                        // isNew is read before UnlockCharacter changes the character's unlocked
                        // state.
                        bool isNew = !GameData.currentGameData.IsCharacterUnlocked(character.id);
                        GameData.currentGameData.UnlockCharacter(character.id);
                        NewCharacterPanel.Instance.ShowResult("New Character", character, isNew, null);
                    }
                    else
                    {
                        GameData.currentGameData.Workbenches[result].StartWorking(character.id);
                    }
                }
                GameData.currentGameData.AddNewPurchase(_sku.GetId());
            }
            else
            {
                InventoryController.Instance.UpdateInventory(_sku.rewardValue, _sku.rewardType);
            }

			Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.PurchaseGems);
            if (_onPurchaseCompleted != null)
            {
                _onPurchaseCompleted(true);   
            }

            string message = LocalizationManager.Instance.GetTranslation("PURCHASE_COMPLETE");
            NotificationPopup.Instance.ShowOkPopUp(message, NotificationImageType.Success);

            SaveLoadManager.Save();
        }
        else 
        {
            // When no callback is set, a failed store result shows nothing to the player.
            if(_onPurchaseCompleted != null)
            {
                NotificationPopup.Instance.ShowOkPopUp(pMessage, NotificationImageType.Error);
                _onPurchaseCompleted(false);
            }
        }

        RefreshVisuals();
    }
}
