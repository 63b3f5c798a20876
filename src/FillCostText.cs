/*
 * Shows the coin cost of the selected mission tier in a UI Text and colours it by whether the coin
 * balance covers it. UpdateMode maps a Rays.GameMode onto the private MissionType, and GetCost
 * maps that onto a SkuItemType price from InventoryController. The text is refreshed at Start, on
 * each mode change, and on every inventory-update callback, to which the component is subscribed
 * only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillCostText : MonoBehaviour
{
    private enum MissionType
    {
        Easy,
        Medium,
        Hard,
        Starter
    }

    [SerializeField] MissionType _missionType;
    [SerializeField] Color _canAffordColor;
    [SerializeField] Color _canNotAffordColor;

    [SerializeField] Text _costText;
   

	// Use this for initialization
	void Start ()
    {
	    UpdateText();
	}

    public void UpdateMode(Rays.GameMode pType)
    {
        // A GameMode other than the four mission modes leaves the tier unchanged but still
        // refreshes the text.
        if(pType == Rays.GameMode.MissionEasy) _missionType = MissionType.Easy;
        if(pType == Rays.GameMode.MissionHard) _missionType = MissionType.Hard;
        if(pType == Rays.GameMode.MissionMedium) _missionType = MissionType.Medium;
        if (pType == Rays.GameMode.MissionStarter) _missionType = MissionType.Starter;

        UpdateText();
    }

    void OnInventoryUpdated(Monetization.InventoryItemType pType)
    {
        UpdateText();
    }

    void UpdateText()
    {
        _costText.text = GetCost().ToString();
        // Affordability is always checked against the Coins balance.
        if(Monetization.InventoryController.Instance.CanAfford(GetCost(), Monetization.InventoryItemType.Coins))
        {
            _costText.color = _canAffordColor;
        }
        else
        {
            _costText.color = _canNotAffordColor;
        }
    }

    void OnEnable()
    {
        // If no controller exists when this is enabled, no subscription is made and the text will
        // not follow inventory changes until it is enabled again.
        if(Monetization.InventoryController.Instance != null)
            Monetization.InventoryController.Instance.OnPlayerInventoryUpdate += OnInventoryUpdated;
    }

    void OnDisable()
    {
        if (Monetization.InventoryController.Instance != null)
            Monetization.InventoryController.Instance.OnPlayerInventoryUpdate -= OnInventoryUpdated;
    }

    int GetCost()
    {
        switch (_missionType)
        {
            case MissionType.Easy:
                return Monetization.InventoryController.Instance.GetItemCost(Monetization.SkuItemType.EasyMission);
            case MissionType.Medium:
                return Monetization.InventoryController.Instance.GetItemCost(Monetization.SkuItemType.MidMission);
            case MissionType.Hard:
                return Monetization.InventoryController.Instance.GetItemCost(Monetization.SkuItemType.HardMission);
            case MissionType.Starter:
                return Monetization.InventoryController.Instance.GetItemCost(Monetization.SkuItemType.StarterMission);
        }

        // Reached only if _missionType holds a value outside the four cases; the Easy price is
        // used.
        return Monetization.InventoryController.Instance.GetItemCost(Monetization.SkuItemType.EasyMission);
    }

}
