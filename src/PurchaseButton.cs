/*
 * Runs a pay-with-currency button. Initialize sets the cost, currency, icon and completion
 * callback, and reports whether the player can afford the cost. A click spends the cost when it is
 * affordable; otherwise it opens the gem or coin store with ApplyPurchase as the store's callback.
 * While the button is enabled, the cost text turns red whenever the player cannot afford it and is
 * refreshed on every inventory change.
 */
using System;
using Monetization;
using Rays;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseButton : MonoBehaviour {
	[SerializeField]
	private int _purchaseCost;

	[SerializeField]
	private InventoryItemType _costType;

	[SerializeField]
	private Text _costText;

	[SerializeField]
	private Image _costIcon;

	public Action<bool> OnPurchaseCompleted {
		get { return _onPurchaseCompleted; }
		set { _onPurchaseCompleted = value; }
	}

	private Color _baseColor;
	private NotificationPopup.SpecialSource _source;
	/// <summary>
	/// Lets InitializeButton run once, so the listener is added once and _baseColor keeps the
	/// text's first colour even if RefreshText runs before Awake.
	/// </summary>
	private bool _initialized;
	private Action<bool> _onPurchaseCompleted;

	private void Awake()
	{
		InitializeButton();
	}

	private void InitializeButton() {
		if (!_initialized) {
			_initialized = true;
			_baseColor = _costText.color;
			GetComponent<Button>().onClick.AddListener(OnPurchaseButtonPressed);
		}
	}

	public bool Initialize(InventoryItemType pInventoryType, int pCost, NotificationPopup.SpecialSource pSource, Action<bool> pOnPurchaseCompleted = null){
		_source = pSource;
		_costType = pInventoryType;
		_purchaseCost = pCost;
		_costText.text = pCost.ToString();
		_costIcon.sprite = NotificationPopup.Instance.GetNotificationSprite(InventoryController.GetNotificationTypeFromInventoryItem(pInventoryType));
		// RefreshText only recolours the text; the number itself is written just above.
		RefreshText();
		_onPurchaseCompleted = pOnPurchaseCompleted;

		if (InventoryController.Instance.CanAfford(_purchaseCost, _costType)) {
			return true;
		} else {
			return false;
		}
	}

	public void UpdateCost( int pCost ) {
		_purchaseCost = pCost;
		RefreshText();
	}

	public virtual void OnPurchaseButtonPressed(){
		if (InventoryController.Instance.CanAfford(_purchaseCost, _costType)) {
			ApplyPurchase(true);
		} else {
			// For any other currency nothing opens and the completion callback is never called.
			if (_costType == InventoryItemType.Gems) {
				StoreManager.Instance.ShowCustomStore(CustomStoreComponent.StoreType.Gems, _purchaseCost, ApplyPurchase);
			} else if (_costType == InventoryItemType.Coins) {
				StoreManager.Instance.ShowCustomStore(CustomStoreComponent.StoreType.Coins, _purchaseCost, ApplyPurchase);
			}
		}
	}

	private void UpdateCostText() {
		RefreshText();
	}

	private void ApplyPurchase(bool pResult) {
		// Affordability is checked again after the store returns. A success result with too little
		// currency deducts nothing but still passes true to the callback.
		if (pResult && InventoryController.Instance.CanAfford(_purchaseCost, _costType)) {
			// A negative amount deducts the cost; for example, a cost of 50 updates the inventory
			// by -50.
			InventoryController.Instance.UpdateInventory(_purchaseCost * -1, _costType, "General Purchase", "Purchase", true);
		}

		if (_onPurchaseCompleted != null) {
			_onPurchaseCompleted(pResult);
		}
	}

	private void OnInventoryUpdated(InventoryItemType pType) {
		RefreshText();
	}

	private void RefreshText() {
		InitializeButton();
		if (InventoryController.Instance.CanAfford(_purchaseCost, _costType)) {
			_costText.color = _baseColor;
		} else {
			_costText.color = Color.red;
		}
	}

	private void OnDisable() {
		// Guards against the controller already being gone, for example during teardown.
		if (InventoryController.Instance != null) {
			InventoryController.Instance.OnPlayerInventoryUpdate -= OnInventoryUpdated;
		}
	}

	private void OnEnable() {
		if (InventoryController.Instance != null) {
			InventoryController.Instance.OnPlayerInventoryUpdate += OnInventoryUpdated;
			// Refreshes at once, because inventory changes made while the button was disabled were
			// not received.
			OnInventoryUpdated(InventoryItemType.None);
		}
	}
}
