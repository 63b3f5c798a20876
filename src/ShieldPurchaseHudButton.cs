/*
 * One purchase option in the shield panel. ConfigureButton looks up the SKU for a bundle size and
 * shows the shield count and cost. EnableButton makes the button clickable only when the SKU is
 * affordable. OnButtonPress checks affordability again, adds and activates shields, broadcasts the
 * purchase, sets the panel's static purchase flag, deducts gems, sends an analytics event, saves,
 * and tells the parent panel to close.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldPurchaseHudButton : MonoBehaviour 
{
	[SerializeField]
	private Button _buttonElement;
	[SerializeField]
	private Text _numberOfShieldText;
	private int _numberOfShields;

	[SerializeField]
	private Text _costCoinsText;

	[SerializeField]
	private Image _icon;

	private ShieldPurchaseHud _parentHud;

	private int _cost;
	private Monetization.SkuItem _skuReference;

	/// <summary>
	/// Write-only property. The parent panel sets it right after instantiation, and OnButtonPress
	/// relies on it being set.
	/// </summary>
	public ShieldPurchaseHud ParentHud {
		set {
			_parentHud = value;
		}
	}

	public void OnButtonPress()
	{
		// The purchase is checked and charged in gems: the cost is tested here and deducted below
		// as a negative gem update.
		if(Monetization.InventoryController.Instance.CanAfford(_cost, Monetization.InventoryItemType.Gems))
		{
			// One AddShield runs per shield in the bundle, then ActivateShield runs once.
			for(int i = 0; i < _numberOfShields; i++)
			{
				GameManager.Instance.Character.Gear.AddShield();
			}
			GameManager.Instance.Character.Gear.ActivateShield();

			GameManager.Instance.Character.PurchaseShieldEffect();

			Messenger.Broadcast<int>(DodgeEventType.PurchasedShield, _cost);
			// ShieldPurchaseHud reads this flag to skip starting shield spawning when it closes.
			ShieldPurchaseHud.PurchasedShield = true;
			Monetization.InventoryController.Instance.UpdateInventory(-_cost, 
				Monetization.InventoryItemType.Gems,
				"Shield Purchase", "Shields");

			// The analytics event is chosen by bundle size. Sizes outside 1 to 4 send no event.
			if(_numberOfShields == 1)
				AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Shield Endless Purchase x1", AnalyticsManager.ExpenseType.PREMIUM, 
					"Gems", _cost, AnalyticsManager.ExpenseType.OTHER,
				"Shield Purchase x1", "Shield Endless", 1, "Shield Purchase Hud");
			else if(_numberOfShields == 2)
				AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Shield Endless Purchase x2", AnalyticsManager.ExpenseType.PREMIUM, 
					"Gems", _cost, AnalyticsManager.ExpenseType.OTHER,
					"Shield Purchase x2", "Shield Endless", 1, "Shield Purchase Hud");
			else if(_numberOfShields == 3)
				AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Shield Endless Purchase x3", AnalyticsManager.ExpenseType.PREMIUM, 
					"Gems", _cost, AnalyticsManager.ExpenseType.OTHER,
					"Shield Purchase x3", "Shield Endless", 1, "Shield Purchase Hud");
			else if(_numberOfShields == 4)
				AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Shield Endless Purchase x4", AnalyticsManager.ExpenseType.PREMIUM, 
					"Gems", _cost, AnalyticsManager.ExpenseType.OTHER,
					"Shield Purchase x4", "Shield Endless", 1, "Shield Purchase Hud");

			// Saving happens after the gems are deducted and the shields are added, so the
			// purchase is stored together with its cost.
			SaveLoadManager.Save(true);

			_parentHud.ButtonPressed();
		}
	}

	public void ConfigureButton(int pNumberShields)
	{
		_numberOfShields = pNumberShields;

		// Sizes 2 to 4 map to their own SKUs, and any other size, including 1, uses the
		// single-shield SKU. For example, ConfigureButton(3) uses Shield3, while
		// ConfigureButton(5) uses Shield but is still labelled x5.
		switch(pNumberShields)
		{
		case 2:
			_skuReference = Monetization.InventoryController.Instance.GetSkuReference(Monetization.SkuItemType.Shield2);
			break;
		case 3:
			_skuReference = Monetization.InventoryController.Instance.GetSkuReference(Monetization.SkuItemType.Shield3);
			break;
		case 4:
			_skuReference = Monetization.InventoryController.Instance.GetSkuReference(Monetization.SkuItemType.Shield4);
			break;
		default:
			_skuReference = Monetization.InventoryController.Instance.GetSkuReference(Monetization.SkuItemType.Shield);
			break;
		}

		_cost = _skuReference.cost;

		// The icon is optional. When present, it shows the SKU's cost currency.
		if(_icon != null)
		{
			_icon.overrideSprite =
				Monetization.InventoryController.Instance.GetInventoryIcon(_skuReference.costType);
		}
		
		_numberOfShieldText.text = "x" + _numberOfShields.ToString();
		_costCoinsText.text = _cost.ToString();
	}

	public void DisableButton()
	{
		_buttonElement.interactable = false;
	}

	public void EnableButton()
	{
		// This is re-evaluated each time the panel enables its buttons, so it reflects the current
		// balance.
		if(Monetization.InventoryController.Instance.CanAfford(_skuReference.cost, _skuReference.costType))
		{
			_buttonElement.interactable = true;
		}
		else
		{
			_buttonElement.interactable = false;
		}
	}

}
