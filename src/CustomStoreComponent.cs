/*
 * Builds the store panel for one of three offer groups each time it is shown. Show clears the
 * previous buttons, wires the quit button and picks the SKU list. For revivals it lists only
 * unpurchased SKUs and puts a coin-priced revive-all button first. Each button's completion
 * callback goes through OnPurchaseProcessCompleted, which forwards the result to the caller and
 * then hides the panel. Hide destroys the buttons and notifies StoreManager. The revive-all cost
 * comes from game data, with a 25% discount when more than one character is dead and a floor of
 * MIN_REVIVE_ALL_COST.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Monetization;

public class CustomStoreComponent : MonoBehaviour 
{
	public enum StoreType 
	{
		Coins,
		Gems,
		PelratraRevivals
	}

	private int _amountRequired;
	/// <summary>
	/// Lower bound on the revive-all price, applied after the discount in CalculateReviveAllCost.
	/// </summary>
	private const int MIN_REVIVE_ALL_COST = 50;

	/// <summary>
	/// Filled once by InitializeSkus. Show walks these lists in order, so this order is the order
	/// of the buttons.
	/// </summary>
	private List<MoneySkus> _coinsSkus = new List<MoneySkus>();
	private List<MoneySkus> _gemsSkus = new List<MoneySkus>();
	private List<MoneySkus> _pelratraRevivalSkus = new List<MoneySkus>();

	[SerializeField] private GameObject _skuButtonPrefab;
	[SerializeField] private GameObject _nonSkuButtonPrefab;
	[SerializeField] private GameObject _container;
	[SerializeField] private Transform _buttonsParent;
	[SerializeField] private Button _quitButton;

	private Action<bool> _onPurchaseCompleted;
	/// <summary>
	/// Buttons created by the current Show. DestroyElements destroys and clears them.
	/// </summary>
	private List<GameObject> _buttons = new List<GameObject>();

	[SerializeField] private RectTransform _contentRec;
	/// <summary>
	/// Height per child of _buttonsParent, used by SetSize to size the scroll content.
	/// </summary>
	private const float CHILD_SIZE = 200;

	void Awake()
	{
		InitializeSkus();
	}

	public void InitializeSkus()
	{
		// The Count guards let InitializeSkus be called again after Awake without adding duplicate
		// entries.
		if (_coinsSkus.Count == 0)
		{
			_coinsSkus.Add(MoneySkus.SKU_COINS_BAG1);
			_coinsSkus.Add(MoneySkus.SKU_COINS_BAG2);
			_coinsSkus.Add(MoneySkus.SKU_COINS_BAG3);
			_coinsSkus.Add(MoneySkus.SKU_COINS_BAG4);
			_coinsSkus.Add(MoneySkus.SKU_COINS_BAG5);
			_coinsSkus.Add(MoneySkus.SKU_COINS_BAG6);
		}

		if (_gemsSkus.Count == 0)
		{
			_gemsSkus.Add(MoneySkus.SKU_GEMS_BAG1);
			_gemsSkus.Add(MoneySkus.SKU_GEMS_BAG2);
			_gemsSkus.Add(MoneySkus.SKU_GEMS_BAG3);
			_gemsSkus.Add(MoneySkus.SKU_GEMS_BAG4);
			_gemsSkus.Add(MoneySkus.SKU_GEMS_BAG5);
			_gemsSkus.Add(MoneySkus.SKU_GEMS_BAG6);
		}

		if (_pelratraRevivalSkus.Count == 0)
		{
			_pelratraRevivalSkus.Add(MoneySkus.SKU_COMMON_REVIVAL_TIME_REDUCTION);
			_pelratraRevivalSkus.Add(MoneySkus.SKU_RARE_REVIVAL_TIME_REDUCTION);
			_pelratraRevivalSkus.Add(MoneySkus.SKU_EPIC_REVIVAL_TIME_REDUCTION);
			_pelratraRevivalSkus.Add(MoneySkus.SKU_LEGENDARY_REVIVAL_TIME_REDUCTION);
			_pelratraRevivalSkus.Add(MoneySkus.SKU_MASTER_REVIVAL_TIME_REDUCTION);
			_pelratraRevivalSkus.Add(MoneySkus.SKU_DEFINITE_REVIVAL_TIME_REDUCTION);
		}
	}

	private void OnQuitButtonPressed()
	{
		if (_onPurchaseCompleted != null)
			_onPurchaseCompleted(false);

		Hide();
	}

	public void Show(StoreType pType, int pAmountRequired = 0, Action<bool> pResult = null)
	{
		DestroyElements();

		gameObject.SetActive(true);

		// Removing before adding keeps a single listener, even though Show can run many times.
		_quitButton.onClick.RemoveListener(OnQuitButtonPressed);
		_quitButton.onClick.AddListener(OnQuitButtonPressed);

		_container.SetActive(true);
		// Replaced on every Show. It may be null, so it is checked before each invoke.
		_onPurchaseCompleted = pResult;

		// Only the first button placed is marked as the recommendation. The flag is cleared right
		// after it.
		bool isRecomendation = true;

		// For Coins and Gems this becomes the field list itself. For revivals it is a new list of
		// the SKUs the save data has not purchased.
		List<MoneySkus> selectedArray = new List<MoneySkus>();
		if (pType == StoreType.Coins)
			selectedArray = _coinsSkus;
		else if (pType == StoreType.Gems)
			selectedArray = _gemsSkus;
		else if (pType == StoreType.PelratraRevivals)
		{
			for (int i = 0; i != _pelratraRevivalSkus.Count; ++i)
			{
				if (!GameData.currentGameData.DidPurchaseSku(_pelratraRevivalSkus[i]))
					selectedArray.Add(_pelratraRevivalSkus[i]);
			}
		}

		if (pType == StoreType.PelratraRevivals)
		{

			// The cost and the enabled state are computed once, at show time. The button is
			// enabled only if the player can afford that many coins.
			InstantiateNonSkuButton("ALL_REVIVE_TITLE", "ALL_REVIVE_DESCRIPTION", CalculateReviveAllCost(), InventoryItemType.Coins, CanUseReviveAll(), OnRevivalPelratra, isRecomendation);

			isRecomendation = false;
		}
		for (int i = 0; i != selectedArray.Count; ++i)
		{
			Sku sku = SkusData.Instance.GetSku(selectedArray[i]);
			// A SKU is shown if its reward covers pAmountRequired or if it is durable. For
			// example, with 500 required, a bag rewarding 300 is hidden unless it is durable. The
			// default of 0 shows every non-negative reward.
			if (sku.rewardValue >= pAmountRequired || sku.durable)
			{
				InstantiateSkuButton(sku, isRecomendation);
				isRecomendation = false;
			}
		}

		// Runs after all buttons are parented, so childCount includes them.
		SetSize();
	}

	/// <summary>
	/// Returns the first option whose reward covers pAmount, otherwise the last option. An empty
	/// list throws on the final index.
	/// </summary>
	private MoneySkus GetBestOption(int pAmount, List<MoneySkus> pOptions)
	{
		for (int i = 0; i != pOptions.Count; ++i)
		{
			Sku sku = SkusData.Instance.GetSku(pOptions[i]);

			if (sku.rewardValue >= pAmount)
				return pOptions[i];
		}

		return pOptions[pOptions.Count - 1];
	}

	private void InstantiateSkuButton(Sku pSku, bool isRecomendation = false)
	{
		GameObject button = Instantiate(_skuButtonPrefab);
		SkuButton skuButton = button.GetComponent<SkuButton>();
		// The button reports its purchase result to OnPurchaseProcessCompleted.
		skuButton.LoadSku(pSku.moneySku, OnPurchaseProcessCompleted);
		button.transform.SetParent(_buttonsParent);
		// SetParent keeps world transform by default, so the scale is reset to stay at 1 under a
		// scaled canvas.
		button.transform.localScale = Vector3.one;

		// Moves the recommended button to sibling index 1, so it sits second under _buttonsParent
		// whatever its creation order.
		if (isRecomendation)
			button.transform.SetSiblingIndex(1);

		_buttons.Add(button);
	}

	private void InstantiateNonSkuButton(string pTitle, string pDescription, int pCost, InventoryItemType pCurrency, bool pEnabled, Action pOnNonSkuButtonPressed, bool isRecomendation = false)
	{
		GameObject button = Instantiate<GameObject>(_nonSkuButtonPrefab);
		NonSkuButton skuButton = button.GetComponent<NonSkuButton>();

		// Gets both the action to run when pressed and the shared completion callback.
		skuButton.LoadInformation(pTitle, pDescription, pCost, pCurrency, pEnabled, pOnNonSkuButtonPressed, OnPurchaseProcessCompleted);
		button.transform.SetParent(_buttonsParent);
		button.transform.localScale = Vector3.one;

		if (isRecomendation)
			button.transform.SetSiblingIndex(1);

		_buttons.Add(button);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		DestroyElements();
		_container.SetActive(false);
		// Runs on every close, whether from quit, a completed purchase or a direct call.
		StoreManager.Instance.OnStoreClosed();
	}

	private void DestroyElements()
	{
		for (int i = 0; i != _buttons.Count; ++i)
			Destroy(_buttons[i].gameObject);

		_buttons.Clear();
	}

	private void OnPurchaseProcessCompleted(bool pResult)
	{
		// Both success and failure are forwarded, and either one closes the store.
		if (_onPurchaseCompleted != null)
			_onPurchaseCompleted(pResult);

		Hide();
	}

	private bool CanUseReviveAll()
	{
		int cost = CalculateReviveAllCost();

		return InventoryController.Instance.CanAfford(cost, InventoryItemType.Coins);
	}

	private int CalculateReviveAllCost()
	{
		int cost = 9999;

		cost = GameData.currentGameData.GetTotalCostOfRevivingAll();

		// Example: a total of 200 with two dead gives RoundToInt(150) = 150. A total of 40 with
		// one dead stays 40 and is clamped to 50. The int.MaxValue upper bound means only the
		// floor has any effect.
		if (GameData.currentGameData.GetNumberOfCharactersDead() > 1)
		{
			cost = Mathf.RoundToInt(cost * 0.75f);
		}
		cost = Mathf.Clamp(cost, MIN_REVIVE_ALL_COST, int.MaxValue);

		return cost;
	}

	private void OnRevivalPelratra()
	{
		// The cost is recomputed at press time, so it reflects the current game data rather than
		// the displayed price.
		int moneyCost = CalculateReviveAllCost();
		// Coins are deducted first. Then come analytics, the revive and the popup. The save runs
		// last so it persists all of them.
		InventoryController.Instance.UpdateInventory(-moneyCost, InventoryItemType.Coins, "Revive all pelratra", "Pelratra revival", false);

		AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Revive All Pelratra", AnalyticsManager.ExpenseType.GRIND, "Coins", moneyCost, AnalyticsManager.ExpenseType.OTHER, "Revive All", "Revive", 1, MenusController.Instance.CurrentState.GetStateName());


		GameData.currentGameData.ReviveAllCharacters();
		string result = LocalizationManager.Instance.GetTranslation("REVIVE_ALL");
		NotificationPopup.Instance.ShowOkPopUp(result, NotificationImageType.Success, true, null);

		SaveLoadManager.Save(true);
	}

	private void SetSize()
	{
		int childsLength = _buttonsParent.childCount;
		// Height is child count times 200, and the width is kept. For example, revive-all plus
		// four SKUs gives 1000.
		_contentRec.sizeDelta = new Vector2(_contentRec.sizeDelta.x, childsLength * CHILD_SIZE);
	}
}
