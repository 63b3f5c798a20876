using System;
using System.Collections.Generic;
using System.Globalization;
using Monetization;
using UnityEngine;
using UnityEngine.UI;

public class StorePopup : MonoBehaviour
{
    [SerializeField] private GameObject      _container;
    [SerializeField] private Button          _quitButton;
    [SerializeField] private List<MoneySkus> _gemsSkus;
    [SerializeField] private List<MoneySkus> _coinsSkus;
    [SerializeField] private GameObject      _coinsSkuButton;
    [SerializeField] private GameObject      _gemsSkuButton;
    [SerializeField] private Transform       _gemsContainer;
    [SerializeField] private Transform       _coinsContainer;
    [SerializeField] private Text _coinsText;
    [SerializeField] private Text _gemsText;
    [SerializeField] private bool            _loadSkus;
    [SerializeField] private GameObject      _starterKitParent;
    [SerializeField] private GameObject[]    _storeSections;

    private string[] _storeOrder;

    private Action _onStoreClosed;

    private SkuButton[] _skuButtons;
    
    [SerializeField] private ScrollRect       _scrollPanel;
    private StoryType _currenStoreType;

    public enum StoryType
    {
        Coins,
        Gems,
        Chests,
        Revivals,
        Slots,
        Server
    }
    
    private void Awake()
    {
        _quitButton.onClick.AddListener(OnQuitButtonPressed);
    }

    /// <summary>
    /// Formats with the culture named by the "LOCALE" translation; "n0" adds group separators and
    /// no decimals, e.g. 12345 gives "12,345" for en-US.
    /// </summary>
    public void InventoryUpdated(InventoryItemType pType)
    {
        _coinsText.text = string.Format(new CultureInfo(LocalizationManager.Instance.GetTranslation("LOCALE")), "{0:n0}", GameData.currentGameData.CoinsBalance);
        _gemsText.text  = string.Format(new CultureInfo(LocalizationManager.Instance.GetTranslation("LOCALE")), "{0:n0}", GameData.currentGameData.GemsBalance);
    }

    private void OnDisable()
    {
        if (InventoryController.Instance != null)
        {
            InventoryController.Instance.OnPlayerInventoryUpdate -= InventoryUpdated;
        }
    }

    private void OnEnable()
    {
        if (InventoryController.Instance != null)
        {
            if (BackButtonHandler.Instance != null)
            {
                // Subscribes only when both singletons exist. The immediate update makes the
                // balances current as soon as the popup opens.
                InventoryController.Instance.OnPlayerInventoryUpdate += InventoryUpdated;
                InventoryUpdated(InventoryItemType.None);
                
                BackButtonHandler.Instance.AssignCallback(OnQuitButtonPressed, true);
            }
        }
    }

    public void Show(Action pOnStoreClosed, StoryType pStoreType = StoryType.Server)
    {
        _currenStoreType = pStoreType;
        
        // 1 is the top of a vertical ScrollRect, so each opening starts at the top.
        _scrollPanel.verticalNormalizedPosition = 1;
        
	    // Activating the object runs OnEnable, which subscribes to inventory changes and takes
	    // over the back button.
	    gameObject.SetActive(true);
	    _container.SetActive(true);
	    _onStoreClosed = pOnStoreClosed;
	    RefreshSkus();
	    _quitButton.gameObject.SetActive(true);

        OrderElements(pStoreType);
	    
        if (GameData.currentGameData.DidPurchaseSku(MoneySkus.STARTER_KIT) || GameData.currentGameData.AreAllWorkbenchesPurchaed())
	    {
		    _starterKitParent.gameObject.SetActive(false);
	    }
    }

    private void OrderElements(StoryType pStoreType)
    {
        // The server setting is a comma-separated list of section GameObject names. Every section
        // is turned off first, so unlisted or skipped ones stay hidden.
        _storeOrder = BackendGameData.Instance.GetStringKey(BackendGameData.Variables.STORE_ORDER, String.Empty).Split(',');
        
        for (int i = 0; i < _storeSections.Length; i++)
        {
            _storeSections[i].SetActive(false);
        }

        for (int i = 0; i < _storeOrder.Length; i++)
        {
            if (_storeOrder[i] == "Slots" && DoesPlayerHaveAllSlots())
            {
                continue;
            }

            if (_storeOrder[i] == "Revivals" && DoesPlayerHaveAllRevivalUpgrades())
            {
                continue;
            }
            
            string key = _storeOrder[i];

            bool breakLoop = false;

            for (int j = 0; j < _storeSections.Length && !breakLoop; j++)
            {
                // The requested section is pinned to the first sibling index. The continue stops
                // it from also being placed by its key. With Server, no section matches unless one
                // is named so, and the setting alone sets the order.
                if (_storeSections[j].name == pStoreType.ToString())
                {
                    _storeSections[j].SetActive(true);
                    _storeSections[j].transform.SetSiblingIndex(0);
                    continue;
                }
                
                if (_storeSections[j].name == key)
                {
                    _storeSections[j].SetActive(true);
                    // Entry i goes to sibling i+1, which leaves index 0 for the requested section.
                    _storeSections[j].transform.SetSiblingIndex(i+1);
                    // Stops at the first section with this name, so only that one is placed.
                    breakLoop = true;
                }
            }
        }
    }

    /// <summary>
    /// Runs after a purchase; on success it reorders so sections the player has fully bought drop
    /// out.
    /// </summary>
    private void RefreshStore(bool pValue)
    {
        if (pValue)
        {
            OrderElements(_currenStoreType);
        }
    }

    public bool DoesPlayerHaveAllSlots()
    {
        // The unlock-all purchase counts the same as buying slots 2, 3 and 4 one by one.
        if ((GameData.currentGameData.DidPurchaseSku(MoneySkus.SKU_SQUAD_SLOT2) &&
            GameData.currentGameData.DidPurchaseSku(MoneySkus.SKU_SQUAD_SLOT3) &&
            GameData.currentGameData.DidPurchaseSku(MoneySkus.SKU_SQUAD_SLOT4)) ||
            GameData.currentGameData.DidPurchaseSku(MoneySkus.SKU_SQUAD_SLOT_UNLOCK_ALL))
        {
            return true;   
        }

        return false;
    }

    public bool DoesPlayerHaveAllRevivalUpgrades()
    {
        if (GameData.currentGameData.DidPurchaseSku(MoneySkus.SKU_DEFINITE_REVIVAL_TIME_REDUCTION))
        {
            return true;   
        }

        return false;
    }

    private void OnQuitButtonPressed()
    {
	    // Hands the back button back to the handler that had it before OnEnable took it.
	    BackButtonHandler.Instance.RestoreOldCallback();
        Hide();
    }

    public void RefreshSkus()
    {
        _skuButtons = gameObject.GetComponentsInChildren<SkuButton>(true);
        for (int i = 0; i < _skuButtons.Length; i++)
        {
            _skuButtons[i].RefreshData();

            // Assigned with = rather than +=, so repeated shows don't stack handlers.
            _skuButtons[i].OnPurchaseCompleted = RefreshStore;
        }
    }

    public void Hide()
    {
        // Lowers the sorting order first. The caller's callback runs last, after the popup is
        // inactive.
        StoreManager.Instance.OnStoreClosed();
        
        gameObject.SetActive(false);
        _container.SetActive(false);
        
        if (_onStoreClosed != null)
        {
            _onStoreClosed();
        }
    }


    public void LoadSkusOnEditor()
    {
        SkuButton[] items = gameObject.GetComponentsInChildren<SkuButton>(true);
        
        for (int i = 0; i < items.Length; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }

        for (int i = 0; i < _gemsSkus.Count; i++)
        {
            GameObject skuItem = Instantiate(_gemsSkuButton);
            skuItem.GetComponent<SkuButton>().SkuType = _gemsSkus[i];
            skuItem.name = _gemsSkus[i].ToString();
            skuItem.transform.SetParent(_gemsContainer);
            // SetParent keeps world scale by default, which would shrink or grow the button under
            // a scaled canvas.
            skuItem.transform.localScale = Vector3.one;
        }
        for (int i = 0; i < _coinsSkus.Count; i++)
        {
            GameObject skuItem = Instantiate(_coinsSkuButton);
            skuItem.GetComponent<SkuButton>().SkuType = _coinsSkus[i];
            skuItem.name = _coinsSkus[i].ToString();
            skuItem.transform.SetParent(_coinsContainer);
            skuItem.transform.localScale = Vector3.one;
        }
    }
    
    private void OnValidate()
    {
        // Acts as a one-shot inspector button: the flag is cleared so the build runs once per
        // toggle. The editor allows no object to be destroyed during OnValidate, so the build runs
        // right after it.
        if (_loadSkus)
        {
            _loadSkus = false;
#if UNITY_EDITOR
            UnityEditor.EditorApplication.delayCall += LoadSkusOnEditor;
#endif
        }
    }
}
