/*
 * Store tile for one chest. Each time it is enabled, it refreshes its title key, chest image, cost
 * icon and cost text from the SKU set in the inspector. A press opens the chest purchase popup for
 * its rarity.
 */
using Characters;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Monetization;

public class ChestStoreButton : MonoBehaviour 
{

    [SerializeField] CharacterColor _characterColor;
    [SerializeField] CharacterType _characterType;

    [SerializeField] ChestImage _chestImage;
    [SerializeField] SkuItemType _skuType;

    [SerializeField] Image _costIcon;
    [SerializeField] Text _costText;
    [SerializeField] Text _title;

    LocalizedText _localizedText;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnButtonPressed);
    }

    public void OnEnable()
    {
        UpdateData();
    }

    public void UpdateData()
    {
        // The LocalizedText is added once to the title object and reused on later refreshes, so
        // repeated OnEnable calls do not stack components.
        if (_localizedText == null)
        {
            _localizedText = _title.gameObject.AddComponent<LocalizedText>();
        }

        // For example, Rare gives the key "RareChestKey".
        _localizedText.TextKey = _characterType.ToString() + "ChestKey";
        _chestImage.UpdateCube(_characterColor, _characterType);
        _costIcon.overrideSprite = InventoryController.Instance.GetInventoryIcon(GetCostType());

        _costText.text = GetCost().ToString();
    }

    /// <summary>
    /// Falls back to 10 when the inventory has no SKU for _skuType; GetCostType falls back to Gems
    /// in the same way.
    /// </summary>
    public virtual int GetCost()
    {
        int value = 10;

        SkuItem item = InventoryController.Instance.GetSkuReference(_skuType);

        if(item != null)
        {
            value = item.cost;
        }

        return value;
    }

    public InventoryItemType GetCostType()
    {
        InventoryItemType value = InventoryItemType.Gems;

        SkuItem item = InventoryController.Instance.GetSkuReference(_skuType);

        if(item != null)
        {
            value = item.costType;
        }

        return value;
    }

    public void OnButtonPressed()
    {
        ChestPurchasesPopup.Instance.Show(_characterType);
    }
}
