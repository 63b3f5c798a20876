/*
 * ScriptableObject asset holding an item's default coin cost and craft time, with overrides stored
 * in PlayerPrefs under keys made of inventoryType's name plus a suffix. The getters return the
 * stored value, or the asset default when no key exists. Both setters write only when the asset's
 * version is at least the one stored under the version key, which counts as 0 when absent.
 */
using UnityEngine;

public class InvenrotyItem : ScriptableObject
{
    [SerializeField]
    public int version;
    [SerializeField]
    public int defaultCostInCoins;
    [SerializeField]
    public int defaultCraftTime;
    [SerializeField]
    public Monetization.InventoryItemType inventoryType;

    private const string COINS_KEY = "_CoinCost";
    private const string CRAFT_KEY = "_CraftTime";
    private const string VERSION_KEY = "_Version";
    
    

    string VersionKey
    {
        get
        {
            // Example: an inventoryType of Coins gives the key "Coins_Version".
            return inventoryType.ToString()+VERSION_KEY;
        }
    }

    string CrafTimeKey
    {
        get
        {   
            return inventoryType.ToString()+CRAFT_KEY;
        }
    }

    string CoinsCostKey
    {
        get
        {
            return inventoryType.ToString() + COINS_KEY;
        }
    }

	public int GetCurrentCoinCost()
    {
        return PlayerPrefs.GetInt(CoinsCostKey, defaultCostInCoins);
    }

    public int GetCurrentCraftTime()
    {
        return PlayerPrefs.GetInt(CrafTimeKey, defaultCraftTime);
    }

    public void RefreshDefaulstValue()
    {
        // Writes the asset defaults over any stored values, subject to the same version check.
        SetCurrentCraftTime(version, defaultCraftTime);
        SetCurrentCoinCost(version, defaultCostInCoins);
    }

    public void SetCurrentCraftTime(int pVersion, int pValue)
    {
        // The check compares the asset's own version field with the stored one.
        if (version >= PlayerPrefs.GetInt(VersionKey, 0))
        {
            PlayerPrefs.SetInt(CrafTimeKey, pValue);         
        }
    }

    public void SetCurrentCoinCost(int pVersion, int pValue)
    {
        if (version >= PlayerPrefs.GetInt(VersionKey, 0))
        {
            PlayerPrefs.SetInt(CoinsCostKey, pValue);
        }
    }
    
}
