/*
 * Builds store offer records from a JSON resource and turns their prices into display text.
 * SkusData.Initialize creates the shared instance and loads the Skus/Skus text asset. ReadData
 * parses that text into a static node and saves the raw text to PlayerPrefs. GetSku then builds a
 * fresh Sku from the entry named after the MoneySkus key. Sku copies its fields from that entry
 * once, in its constructor, and GetLocalizedCost picks between the store's formatted price and the
 * stored cost.
 */
using System;
using UnityEngine;

namespace Monetization
{
    public class Sku
    {
        public InventoryItemType rewardType;
        public int rewardValue;
        public string cost;
        public InventoryItemType costType;
        public string title;
        public string description;
        public string iosId;
        public string googleId;
        public MoneySkus moneySku;
        public	bool		durable;

        public Sku(SimpleJSON.JSONNode pData, MoneySkus pKey)
        {
            moneySku = pKey;
	        
            cost = pData["Cost"].Value;
            rewardValue = pData["RewardValue"].AsInt;
            title = pData["Title"].Value;
            description = pData["Description"].Value;
            // Only the exact lowercase text "true" sets durable; any other text, such as "True",
            // leaves it false.
            durable = (pData["Durable"].Value == "true");
            iosId = pData["AppleStoreID"].Value;
            googleId = pData["GoogleStoreID"].Value;
            
            // A name that matches no InventoryItemType member is logged and leaves rewardType at
            // the enum's zero value, so construction still succeeds.
            try
            {
                rewardType = (InventoryItemType)Enum.Parse(typeof(InventoryItemType), pData["RewardType"]);
            }
            catch (ArgumentException e)
            {
                Debug.Log("Cannot parse " + pData["RewardType"].ToString() + ". Error details: " + e.Message);
            }
            
            try
            {
                costType = (InventoryItemType)Enum.Parse(typeof(InventoryItemType), pData["CostType"]);
            }
            catch (ArgumentException e)
            {
                Debug.Log(title);
                Debug.Log("Cannot parse " + pData["CostType"].ToString() + ". Error details: " + e.Message);
            }
        }

        public string GetId()
        {
            // The Google store ID is returned on every platform, so iosId plays no part in price
            // lookups.
            return googleId;
        }

        public string GetLocalizedCost()
        {
            if(costType == InventoryItemType.Money)
            {
	            string localizedPrice = PurchasesManager.Instance.GetProductFormattedPrice(GetId());
	            
	            Debug.Log(localizedPrice + " - " + GetId());
                
                // An empty store price falls back to the stored cost with a dollar sign, e.g. cost
                // "0.99" is shown as "$0.99".
                if(localizedPrice != String.Empty)
                {
                    return localizedPrice;
                }
                else
                {
                    return "$"+cost;
                }
            }
            else
            {
                // Any other cost type shows the cost text unchanged.
                return cost;
            }
        }
    }

    public class SkusData{
        const string DATA_PATH = "Skus/Skus";
        const string VERSION_KEY = "Version";
        const int VERSION = 5;
        const string SKU_DATA_KEY = "SKU_DATA";

        static SkusData _instance;
        static SimpleJSON.JSONNode _generalData;

        public SkusData()
        {

        }

        public static SkusData Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }

        public void Load()
        {
            string data = Resources.Load<TextAsset>(DATA_PATH).text;
            ReadData(data);
        }

        //returns true if data is read successfull
        public bool ReadData(string pData)
        {
            try
            {
                var parsedData = SimpleJSON.JSON.Parse(pData);
                // A null parse returns false and keeps whatever data was loaded before.
                if (parsedData == null)
                    return false;
                else
                    _generalData = parsedData;

                // The raw text is saved only after a successful parse.
                PlayerPrefs.SetString(SKU_DATA_KEY, pData);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("Error reading monetization data." + e.Message);
            }

            return false;
        }

        public Sku GetSku(MoneySkus pKey)
        {
            // Needs a successful ReadData first; each call builds a new Sku, so changes to one are
            // not seen by the next.
            return new Sku(_generalData[pKey.ToString()], pKey);
        }

        public static void Initialize()
        {
            _instance = new SkusData();
            _instance.Load();
        }
    }
}
