/*
 * Singleton MonoBehaviour that owns the SKU price table and applies balance and purchase changes
 * to GameData.currentGameData. The table comes from XML. ReadCosts picks whichever of the bundled
 * TextAsset and the copy cached in PlayerPrefs has the higher skus version, parses each sku tag
 * into a SkuItem, and caches the chosen XML. SetItemCost overwrites entries from PlayFab catalog
 * prices, and SaveFromItems writes the in-memory costs back into the cached XML. Balance changes
 * and refreshes notify listeners through OnPlayerInventoryUpdate. The workbench and squad-slot
 * helpers read and flag entries in the current game data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Assertions;
using PlayFab.ClientModels;


namespace Monetization
{
    public class InventoryController : MonoBehaviour
    {
        public static InventoryController Instance { get { return _instance; } }
        

        public static int INITIAL_NUMBER_OF_COINS = 30;
        public static int INITIAL_NUMBER_OF_GEMS = 20;

        static InventoryController _instance;
        /// <summary>
        /// Replaced with a fresh parser by each ReadCosts and SaveFromItems call.
        /// </summary>
        static XMLReader _dataReader;
        
        [SerializeField]
        TextAsset _localDataFile;

        [SerializeField] private Sprite[] _icons;
        [SerializeField] private MoneySkuSprites[] _moneySprites;
        

        /// <summary>
        /// PlayerPrefs key holding the last chosen or saved SKU XML.
        /// </summary>
        const string FILE_PREF_KEY = "MonetizationData";
        
        bool _initialized;
        /// <summary>
        /// Filled by ReadCosts; the lookup methods read it directly, so Initialize must have run
        /// before they are called.
        /// </summary>
        List<SkuItem> _items;
        
        public const int NUMBER_WORKBENCHES = 4;
        public const int NUMBER_SQUAD_SLOTS = 4;

        Action<Int32, Int32> _onPlayerCoindUpdate;
        Action<Int32, Int32> _onPlayerGemsUpdate;
        Action<InventoryItemType> _onPlayerInventoryUpdate;

        /// <summary>
        /// Exposing the delegate through get/set lets listeners use += and -=, while a plain
        /// assignment replaces every listener.
        /// </summary>
        public Action<InventoryItemType> OnPlayerInventoryUpdate { get { return _onPlayerInventoryUpdate; } set { _onPlayerInventoryUpdate = value; } }

        [SerializeField]
        Sprite _moneySkuDefaultImage;
        
        void Awake()
        {
            // The first instance becomes the singleton and loads costs. Any later instance
            // destroys its own GameObject and returns before DontDestroyOnLoad.
            if(_instance == null)
            {
                _instance = this;

                Initialize();
            }
            else
            {
                DestroyImmediate(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
        }

        public void Initialize()
        {
            // Guards against reloading the table if Initialize is called again after Awake.
            if(_initialized == false)
            {
                _initialized = true;

                ReadCosts(_localDataFile.text);

                
            }
        }

        public Int32 GetItemCost(SkuItemType pType)
        {
            for (Int32 i = 0; i != _items.Count; ++i)
            {
                if(_items[i].itemType == pType)
                {
                    return _items[i].cost;
                }
            }
            // Zero means the type is absent, since every parsed SkuItem asserts a non-zero cost.
            return 0;
        }

        public SkuItem GetSkuReference(SkuItemType pType)
        {
            for (Int32 i = 0; i != _items.Count; ++i)
            {
                if (_items[i].itemType == pType)
                {
                    return _items[i];
                }
            }
            return null;
        }
        
        public void ReadCosts(string pData)
        {
            try
            {
                string fileData;
                if(PlayerPrefs.HasKey(FILE_PREF_KEY))
                {
                    // Example: a bundled version of 3 against a cached 2 picks the bundled file.
                    // Equal versions keep the cache, so costs saved by SaveFromItems survive a
                    // restart.
                    if(GetFileVersion(pData) > GetFileVersion(PlayerPrefs.GetString(FILE_PREF_KEY)))
                    {
                        fileData = pData;
                    }
                    else
                    {
                        fileData = PlayerPrefs.GetString(FILE_PREF_KEY);
                    }
                }
                else
                {
                    fileData = pData;
                }

                _dataReader = new XMLReader();
                _dataReader.Load(fileData);

                if(_items == null)
                {
                    _items = new List<SkuItem>();
                }
                // Clearing first makes a repeated call replace the table rather than append to it.
                _items.Clear();
                
                var itemTags =  _dataReader.Children["skus"].ChildrenList["sku"];
                for (Int32 i = 0; i != itemTags.Count; i++)
                {
                    _items.Add(new SkuItem(itemTags[i]));
                }

                // Reached only after parsing succeeds, so XML that raises an XmlException is not
                // cached.
                PlayerPrefs.SetString(FILE_PREF_KEY, fileData);
            }
            catch (System.Xml.XmlException e)
            {
                Debug.LogError("Error reading monetization data. " + e.Message);
            }
        }


        public bool ContainsSku(string pSkuId)
        {
            for (Int32 i = 0; i != _items.Count; i++)
            {
                // Matches by enum name, so pSkuId must equal a SkuItemType name exactly.
                if(_items[i].itemType.ToString() == pSkuId)
                {
                    return true;
                }
            }
            return false;
        }
        public void SetItemCost(CatalogItem pItem)
        {
            try
            {
                InventoryItemType coinType = InventoryItemType.Coins;
                Int32 cost = 1;
                // The last price pair decides the cost. A key other than CO or GE keeps the
                // currency chosen so far. Example: {CO: 50} gives 50 Coins; an empty price list
                // leaves cost 1 in Coins.
                foreach (KeyValuePair<string, uint> pair in pItem.VirtualCurrencyPrices)
                {
                    if (pair.Key == "CO")
                    {
                        coinType = InventoryItemType.Coins;
                    }
                    else if (pair.Key == "GE")
                    {
                        coinType = InventoryItemType.Gems;
                    }
                    cost = (Int32)pair.Value;
                }
                
                // Catalog items with no matching SKU are ignored; only the first match is updated.
                if(ContainsSku(pItem.ItemId))
                {
                    for (Int32 i = 0; i != _items.Count; i++)
                    {
                        if (_items[i].itemType.ToString() == pItem.ItemId)
                        {
                            _items[i].cost = cost;
                            _items[i].costType = coinType;
                            return;
                        }
                    }
                }

            }
            catch (System.ArgumentException e)
            {
                Debug.Log("Cannot parse " + pItem.ItemId + ". Error details: " + e.Message);
            }
            
           
        }

        public void SaveFromItems()
        {
            string fileData;
            // Starting from the cached XML keeps its version and any other attributes it carries.
            if (PlayerPrefs.HasKey(FILE_PREF_KEY))
            {
                fileData = PlayerPrefs.GetString(FILE_PREF_KEY);
            }
            else
            {
                fileData = _localDataFile.text;
            }

            _dataReader = new XMLReader();
            _dataReader.Load(fileData);

            // Each item rewrites cost and costType on the sku tag whose key equals its type name.
            // Tags with no matching item keep their values.
            for (Int32 j = 0; j < _items.Count; j++)
            {
                var itemTags = _dataReader.Children["skus"].ChildrenList["sku"];
                for (Int32 i = 0; i != itemTags.Count; i++)
                {
                    if(itemTags[i].GetStringAttribute("key",null) == _items[j].itemType.ToString())
                    {
                        itemTags[i].SetStringAttribute("costType", _items[j].costType.ToString());
                        itemTags[i].SetStringAttribute("cost", _items[j].cost.ToString());
                        break;
                    }
                }
            }
            PlayerPrefs.SetString(FILE_PREF_KEY, _dataReader.GetXMLString());

            // Notifies with None so listeners such as FillCostText re-read costs.
            RefreshInventory();
        }

        public int GetFileVersion(string pXmlData)
        {
            XMLReader _reader = new XMLReader();
            _reader.Load(pXmlData);
            // A missing version attribute counts as 0.
            return _reader.Children["skus"].GetIntAttribute("version", 0);
        }

        public void UpdateInventory(Int32 pValue, InventoryItemType pType, string pExpenseDescription = "",  string pExpenseDescriptionType = "", bool pRealCurrency = false)
        {
            // pValue is added as given, so a negative value spends. Only Shields, Coins and Gems
            // change a balance, but every type still notifies listeners.
            switch (pType)
            {
                case InventoryItemType.Shields:
                    GameData.currentGameData.ShieldsBalance += pValue;
                    break;
                case InventoryItemType.Coins:
                    GameData.currentGameData.CoinsBalance += pValue;
                    break;
                case InventoryItemType.Gems:
                    GameData.currentGameData.GemsBalance += pValue;
                    break;
            }

            if (_onPlayerInventoryUpdate != null)
            {
                _onPlayerInventoryUpdate(pType);
            }
        }

        public void RefreshInventory()
        {
            if (_onPlayerInventoryUpdate != null)
            {
                _onPlayerInventoryUpdate(InventoryItemType.None);
            }
        }

        
        /**
        * Get Inventory Item methods
        * 
        **/

        public WorkBenchData GetWorkBench(Int32 pIndex)
        {
            // pIndex is used directly as the list index.
            return GameData.currentGameData.Workbenches[pIndex];
        }

        public CharacterAliveData GetCharacterAliveData(string pCharacterId)
        {
            return GameData.currentGameData.CharacterAliveDatas[pCharacterId];
        }
        
        /**
        * WorkBench Helper Methods
        * 
        **/
        public bool AreWorkBenchsFree()
        {
            for (Int32 i = 0; i != GameData.currentGameData.Workbenches.Count; i++)
            {
                // True when at least one unlocked bench is idle. StartDefrostingCharacter uses the
                // same test to choose the lowest such bench.
                if (GameData.currentGameData.Workbenches[i].IsBusy == false && GameData.currentGameData.Workbenches[i].IsUnlocked == true)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasPurchaseableWorkbenches()
        {
            Boolean value = false;
            for (Int32 i = 0; i != GameData.currentGameData.Workbenches.Count; i++)
            {
                // Returns true as soon as any bench is still locked.
                if (GameData.currentGameData.Workbenches[i].IsUnlocked == false)
                {
                    if (value == false)
                    {
                        value = true;
                        break;
                    }
                }
            }
            return value;
        }

        public Int32 CheapestPurchaseableWorkbench()
        {
            // Stays -1 when every bench is unlocked; otherwise it becomes the lowest index of a
            // locked bench.
            Int32 value = -1;
            for (Int32 i = 0; i != GameData.currentGameData.Workbenches.Count; i++)
            {
                if (GameData.currentGameData.Workbenches[i].IsUnlocked == false)
                {
                    value = i;
                    break;
                }
            }
            return value;
        }

        public void StartDefrostingCharacter(string pCharacterId)
        {
            for (Int32 i = 0; i != GameData.currentGameData.Workbenches.Count; i++)
            {
                if (GameData.currentGameData.Workbenches[i].IsBusy == false && GameData.currentGameData.Workbenches[i].IsUnlocked == true)
                {
                    // If no bench qualifies, nothing starts; AreWorkBenchsFree tells callers
                    // beforehand.
                    GameData.currentGameData.Workbenches[i].StartWorking(pCharacterId);
                    break;
                }
            }
        }
        
        public void UnlockWorkbench(Int32 pIndex)
        {
            GameData.currentGameData.Workbenches[pIndex].IsUnlocked = true;
            
            // Sets PurchasesWereUpdated, as the index-free UnlockWorkbench and PurchaseSquadSlot
            // also do; RentSquadSlot does not.
            GameData.currentGameData.PurchasesWereUpdated = true;
        }

        public Int32 UnlockWorkbench()
        {

            for (Int32 i = 0; i != GameData.currentGameData.Workbenches.Count; i++)
            {
                if (GameData.currentGameData.Workbenches[i].IsUnlocked == false)
                {
                    // Unlocks the lowest-index locked bench and returns that index, or -1 when
                    // none is locked.
                    GameData.currentGameData.Workbenches[i].IsUnlocked = true;
                    GameData.currentGameData.PurchasesWereUpdated = true;
                    return i;
                }
            }
            return -1;
        }

        public void PurchaseSquadSlot(Int32 pIndex)
        {
            GameData.currentGameData.SquadSlots[pIndex].WasPurchased = true;
            
            GameData.currentGameData.PurchasesWereUpdated = true;
        }

        public void RentSquadSlot(Int32 pIndex)
        {
            GameData.currentGameData.SquadSlots[pIndex].WasRented = true;
        }

        // Inventory Helper Methods
        public bool CanAfford(Int32 pCost, InventoryItemType pType)
        {
            switch (pType)
            {
                case InventoryItemType.Coins:
                    return GameData.currentGameData.CoinsBalance >= pCost;
                case InventoryItemType.Gems:
                    return GameData.currentGameData.GemsBalance >= pCost;
                // Only Coins and Gems can be afforded; any other type returns false.
                default:
                    return false;
            }
        }

        public static NotificationImageType GetNotificationTypeFromInventoryItem(InventoryItemType pType)
        {
            switch (pType)
            {
                case InventoryItemType.Shields:
                    return NotificationImageType.Shield;
                case InventoryItemType.Coins:
                    return NotificationImageType.Coins;
                case InventoryItemType.Gems:
                    return NotificationImageType.Gems;
            }

            return NotificationImageType.None;
        }

        public Sprite GetInventoryIcon(InventoryItemType pType)
        {
            // Indexed by the enum's underlying value, so _icons must be ordered to match
            // InventoryItemType.
            return _icons[(int) pType];
        }

        public Sprite GetMoneySkuImage(MoneySkus pSku)
        {
            for (int i = 0; i < _moneySprites.Length; i++)
            {
                if (_moneySprites[i].skuMoney == pSku)
                {
                    return _moneySprites[i].sprite;
                }
            }
            return null;
        }

        public static int ValueConversionToGems(int pValue)
        {
            // Divides by the backend conversion rate (default 1), truncates and floors at 1. At a
            // rate of 100, 250 coins give 2 gems and 50 coins give 1.
            return Math.Max(1, (int) (pValue/BackendGameData.Instance.GetFloatKey(BackendGameData.Variables.COINS_TO_GEMS_CONVERSION_RATE, 1)));
        }
    }
}
