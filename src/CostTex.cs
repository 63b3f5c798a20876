/*
 * Displays the price of one SKU with the icon of its currency, and paints the text red when the
 * player cannot afford it. It refreshes on enable and on every inventory update while enabled,
 * whichever item type changed.
 */
using UnityEngine;
using UnityEngine.UI;
using Monetization;

public class CostTex : MonoBehaviour 
{
    [SerializeField] Image _icon;
    [SerializeField] Text _costText;
    [SerializeField] SkuItemType _skuType;

    Color _textBaseColor;

    SkuItem _sku;

    bool _initialized = false;

    void Start()
    {
        Initialize();

        OnInventoryUpdated(InventoryItemType.None);
    }

    /// <summary>
    /// Captures the authored text color once. Both Start and the inventory handler call it because
    /// OnEnable runs before Start and may refresh first, and the base color must be read before the
    /// text can turn red.
    /// </summary>
    void Initialize()
    {
        if (!_initialized)
        {
            _initialized = true;
            _textBaseColor = _costText.color;
        }
    }

    private void OnEnable()
    {
        InventoryController.Instance.OnPlayerInventoryUpdate += OnInventoryUpdated;

        OnInventoryUpdated(InventoryItemType.None);
    }

    private void OnDisable()
    {
        InventoryController.Instance.OnPlayerInventoryUpdate -= OnInventoryUpdated;
    }

    private void OnInventoryUpdated(InventoryItemType pType)
    {
        Initialize();

        _sku = InventoryController.Instance.GetSkuReference(_skuType);

        if(_sku != null)
        {
            if(_icon != null)
            {
                _icon.overrideSprite = InventoryController.Instance.GetInventoryIcon(_sku.costType);
            }

           _costText.text = _sku.cost.ToString();

            if(!InventoryController.Instance.CanAfford(_sku.cost, _sku.costType))
            {
                _costText.color = Color.red;
            }
            else
            {
                _costText.color = _textBaseColor;
            }
        }
        else
        {
            // A missing SKU only logs an error, leaving the icon, text and color as they were.
            Debug.LogError("Sku doesn't exist on inventory manage " + _skuType);
        }        
    }
}
