/*
 * One row of the SKU price table, built from an XML sku tag whose key and costType attributes must
 * name SkuItemType and InventoryItemType values.
 */
using System;
using UnityEngine.Assertions;

namespace Monetization
{
    public class SkuItem
    {
        public SkuItemType itemType;

        public InventoryItemType costType;

        public Int32 cost;
        
        public SkuItem(XMLTag pTag)
        {
            itemType = GetPurchaseItemFromString(pTag.GetStringAttribute("key", null));
            costType = GetCostTypeFromString(pTag.GetStringAttribute("costType", null));
            cost = pTag.GetIntAttribute("cost", 0);

            // A missing cost attribute defaults to 0 and fails this assertion.
            Assert.IsTrue(cost != 0);
        }

        SkuItemType GetPurchaseItemFromString(string pValue)
        {
            // Enum.Parse is case-sensitive here and throws on a null or unknown name.
            return (SkuItemType) Enum.Parse(typeof (SkuItemType), pValue);
        }

        InventoryItemType GetCostTypeFromString(string pValue)
        {
            return (InventoryItemType) Enum.Parse(typeof (InventoryItemType), pValue);
        }

    }
}
