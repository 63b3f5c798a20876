/*
 * Base purchase button for an SKU. It takes cost and currency from the inventory controller's SKU
 * entry, falls back to serialized defaults, and shows the price in red when the player can't
 * afford it. A click opens a purchase-order popup with a message chosen by SKU. During the initial
 * onboarding sequence it completes at once instead. Completion invokes OnPurchaseCompleted. Costs
 * are recomputed on enable, on each inventory update event and whenever the SKU changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Monetization;
using Stores;
using Rays;

public class ItemButtom : MonoBehaviour
{
    [SerializeField]
    protected SkuItemType _skuReference;

    [SerializeField]
    protected InventoryItemType _costType;

    [SerializeField]
    protected Image _costIcon;

    [SerializeField]
    protected Text _costText;

    [SerializeField]
    protected NotificationPopup.SpecialSource _source;

    /// <summary>
    /// This is captured from the text on first initialization, so an affordable price can go back
    /// from red to this colour.
    /// </summary>
    protected Color _baseColor;
	[SerializeField]
	protected int  _defaultCost;
    protected bool _skuDisable = false;
    protected int _cost;
    protected bool _initialize = false;
    protected Action _onPurchaseCompleted;
    public Action OnPurchaseCompleted
    {
        get { return _onPurchaseCompleted; }
        set { _onPurchaseCompleted = value; }
    }

    void Awake()
    {
        InitilizeComponent();
        OnInventoryUpdated(InventoryItemType.None);
    }

    public void InitilizeComponent()
    {
        // The guard makes initialization run once, even though Awake, UpdateCosts and every
        // inventory update call it. Removing all click listeners before adding leaves exactly one
        // handler.
        if (_initialize== true) return;
        _initialize = true;
        _baseColor = _costText.color;

        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(OnBuyButtonPressed);
    }

    public void UpdateCosts()
    {
        InitilizeComponent();
        OnInventoryUpdated(InventoryItemType.None);
    }

    protected virtual string GetMessage()
    {
        if (_skuReference == SkuItemType.Accelerate)
            return LocalizationManager.Instance.GetTranslation("PURCHASING_ACCELERATION");
        else if (_skuReference == SkuItemType.SquadSlotRent1 || _skuReference == SkuItemType.SquadSlotRent2 || _skuReference == SkuItemType.SquadSlotRent3)
            return LocalizationManager.Instance.GetTranslation("RENTING_SQUAD_SLOT");
        else
            return LocalizationManager.Instance.GetTranslation("PURCHASING_WORKBENCH");
    }

    public virtual void OnBuyButtonPressed()
    {
		// During onboarding the purchase popup is skipped and completion runs directly.
		if(GameData.triggerInitialOnBoardingSequence)
		{
			OnItemPurchaseCompleted();

		}	
		else NotificationPopup.Instance.ShowPurchaseOrder(GetMessage(), InventoryController.GetNotificationTypeFromInventoryItem(_costType), _costType, _cost, OnItemPurchaseCompleted, null, _source);
    }
		
    public virtual void OnItemPurchaseCompleted()
    {
        if (_onPurchaseCompleted != null)
            _onPurchaseCompleted();
    }

    public virtual void OnInventoryUpdated(InventoryItemType pType)
    {
        // Does nothing while no controller instance exists.
        if (InventoryController.Instance != null)
        {
            InitilizeComponent();

            // Cost and currency are stored so that the click popup uses the same values that were
            // displayed.
            _cost = GetCost();
            _costType = GetCostType();

            SetVisuals();
        }
    }

    protected void SetVisuals()
    {
        _costIcon.overrideSprite = InventoryController.Instance.GetInventoryIcon(_costType);
        _costText.text = _cost.ToString();
        if (InventoryController.Instance.CanAfford(_cost, _costType))
            _costText.color = _baseColor;
        else
            _costText.color = Color.red;
    }

    public virtual int GetCost()
    {
        // Uses the SKU's cost when the controller has an entry for it, and otherwise the
        // serialized default.
        int lCost = _defaultCost;
        SkuItem item = InventoryController.Instance.GetSkuReference(_skuReference);
        if (item != null)
            lCost = item.cost;
        return lCost;
    }

    public InventoryItemType GetCostType()
    {
        // This uses the same fallback as GetCost. The base value may itself come from an earlier
        // SKU lookup, because OnInventoryUpdated writes the result back.
        InventoryItemType lCostType = _costType;
        SkuItem item = InventoryController.Instance.GetSkuReference(_skuReference);
        if (item != null)
            lCostType = item.costType;
        return lCostType;
    }

    protected void OnDisable()
    {
        if (InventoryController.Instance != null)
            InventoryController.Instance.OnPlayerInventoryUpdate -= OnInventoryUpdated;
    }

    protected void OnEnable()
    {
        if (InventoryController.Instance != null)
        {
            // The handler ignores its argument. This call just redraws values that may have
            // changed while the button was disabled.
            InventoryController.Instance.OnPlayerInventoryUpdate += OnInventoryUpdated;
            OnInventoryUpdated(_costType);
        }
    }

    public void SetSku(SkuItemType pSku)
    {
        _skuReference = pSku;
        OnInventoryUpdated(InventoryItemType.None);
    }
}
