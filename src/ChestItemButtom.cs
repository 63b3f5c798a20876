/*
 * Completes a chest purchase. It turns the bought chest's SKU into a character rarity, draws a
 * random character of that rarity and the button's color, unlocks it, and logs one analytics
 * transaction for that rarity and color pair. The drawn character is kept in a field because the
 * result panel calls back later, and that callback decides which follow-up popup, if any, appears.
 * InitChestItemButton sets the button up from a color and rarity by picking the matching chest
 * SKU. GetMessage builds the localized confirmation text from the same two values.
 */
using UnityEngine;
using UnityEngine.UI;
using Characters;

public class ChestItemButtom : ItemButtom
{
    /// <summary>
    /// Color passed to the random draw and used to pick the analytics event. It is set in the
    /// inspector or by InitChestItemButton.
    /// </summary>
    [SerializeField] CharacterColor _color;
    [SerializeField] Image _chestSprite;

    /// <summary>
    /// Character drawn by the most recent purchase, read by OnPanelClosed once the result panel
    /// closes.
    /// </summary>
    CharacterData _chestCharacterData;

	/// <summary>
	/// Starts as the inspector value, but buying any of the four chest SKUs overwrites it from the
	/// SKU reference.
	/// </summary>
	[SerializeField] private CharacterType _characterType = CharacterType.Epic;
	
    /// <summary>
    /// An SKU other than the four chest types leaves _characterType as it was, so the draw and the
    /// analytics use the previous rarity.
    /// </summary>
    public override void OnItemPurchaseCompleted()
    {
        if(_skuReference == Monetization.SkuItemType.CommonChest)
			_characterType = CharacterType.Common;
		else if(_skuReference == Monetization.SkuItemType.RareChest)
			_characterType = CharacterType.Rare;
		else if(_skuReference == Monetization.SkuItemType.EpicChest)
			_characterType = CharacterType.Epic;
        else if(_skuReference == Monetization.SkuItemType.LegendaryChest)
			_characterType = CharacterType.Legendary;
		
		CharacterData data = CharactersDataSet.Instance.GetRandomCharacterToUnlock(LockFilter.All, _characterType, _color, true);
		// This check must come before UnlockCharacter; after it the character would always count
		// as unlocked and the panel could never report it as new.
		var isNewCharacter = !GameData.currentGameData.IsCharacterUnlocked(data.id);
		GameData.currentGameData.UnlockCharacter(data.id, false, true);
        Monetization.SkuItem sku = Monetization.InventoryController.Instance.GetSkuReference(_skuReference);
        // The SKU's current cost is logged as the amount spent; for example, an Epic Blue chest
        // costing 50 logs 50 under "Chest Purchase Epic Blue".
        int cost = sku.cost;
        // One event is submitted for each of the twelve rarity and color pairs; any other color or
        // rarity submits nothing.
        if (_characterType == CharacterType.Common)
        {
            if (_color == CharacterColor.Red)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Common Red", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Common Red", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
            else if(_color == CharacterColor.Green)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Common Green", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Common Green", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
            else if(_color == CharacterColor.Blue)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Common Blue", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Common Blue", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
        }
        else if (_characterType == CharacterType.Rare)
        {
            if (_color == CharacterColor.Red)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Rare Red", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Rare Red", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
            else if(_color == CharacterColor.Green)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Rare Green", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Rare Green", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
            else if(_color == CharacterColor.Blue)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Rare Blue", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Rare Blue", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
        }
        else if (_characterType == CharacterType.Epic)
        {
            if (_color == CharacterColor.Red)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Epic Red", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Epic Red", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
            else if(_color == CharacterColor.Green)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Epic Green", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Epic Green", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
            else if(_color == CharacterColor.Blue)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Epic Blue", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Epic Blue", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
        }
        else if (_characterType == CharacterType.Legendary)
        {
            if (_color == CharacterColor.Red)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Legendary Red", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Legendary Red", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
            else if(_color == CharacterColor.Green)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Legendary Green", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Legendary Green", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
            else if(_color == CharacterColor.Blue)
            {
                AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Chest Purchase Legendary Blue", AnalyticsManager.ExpenseType.PREMIUM , "Gems", cost, AnalyticsManager.ExpenseType.OTHER, "Chest Legendary Blue", "Pelratra Chest", 1, "ChestPurchasesPopup");
            }
        }
		
        // Stored before the panel opens so OnPanelClosed has the character when the panel's
        // callback runs.
        _chestCharacterData = data;
		NewCharacterPanel.Instance.ShowResult("New Character", data, isNewCharacter, OnPanelClosed);
        base.OnItemPurchaseCompleted();
    }

    /// <summary>
    /// Receives the panel's bool but never reads it. The mission popup is tried first and needs
    /// onboarding to be complete; otherwise the merge popup is offered, and if it reports that it
    /// was shown the method returns early. On every other path, including after the mission popup,
    /// the coin reward popup is evaluated.
    /// </summary>
    void OnPanelClosed(bool pValue)
    {
		if (MissionUnlockedPopup.Instance.ShouldShowPopupDueToNumbers(_chestCharacterData) && GameData.currentGameData.IsOnboardingSequenceComplete())
		{
			MissionUnlockedPopup.Instance.ShowPopup(_chestCharacterData);
		}
		else if (MergeEncouragePopup.Instance.ShowPopup(_chestCharacterData))
		{
			return;
		}

		CoinRewardPopup.Instance.EvaluatePopupDisplay();
    }

    /// <summary>
    /// Color and rarity are stored even when the rarity is unsupported. In that case an error is
    /// logged and SetSku is skipped, so the button keeps whatever SKU it had.
    /// </summary>
    public void InitChestItemButton(CharacterColor pColor, CharacterType pCharacterType)
    {
        _color = pColor;
        _characterType = pCharacterType;

        if (pCharacterType == CharacterType.Common)
        {
            _skuReference = Monetization.SkuItemType.CommonChest;
        }
        else if (pCharacterType == CharacterType.Rare)
        {
            _skuReference = Monetization.SkuItemType.RareChest;
        }
        else if (pCharacterType == CharacterType.Epic)
        {
            _skuReference = Monetization.SkuItemType.EpicChest;
        }
        else if (pCharacterType == CharacterType.Legendary)
        {
            _skuReference = Monetization.SkuItemType.LegendaryChest;
        }
        else
        {
            Debug.LogError("Chest Initializtion error. " + pCharacterType + " is not supported for this platform.");
            return;
        }

        SetSku(_skuReference);
    }

    /// <summary>
    /// Fills the "PURCHASE_CHEST_KEY" template with two translated words whose keys are built from
    /// the enum names; for example, Rare and Blue give "SINGLE_RARE" and "SINGLE_BLUE".
    /// </summary>
    protected override string GetMessage()
    {
        return string.Format(LocalizationManager.Instance.GetTranslation("PURCHASE_CHEST_KEY"), LocalizationManager.Instance.GetTranslation("SINGLE_" + _characterType.ToString().ToUpper()),
            LocalizationManager.Instance.GetTranslation("SINGLE_" + _color.ToString().ToUpper()));
    }
}
