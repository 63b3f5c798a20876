/*
 * Variant of the SKU button whose price shrinks as a linked progress source advances. In gems it
 * charges the pending amount times a backend conversion value. In coins it interpolates from the
 * base cost toward zero. Without a source it prices like the base button.
 */
using UnityEngine;
using Monetization;
using Stores;
using Backend_Talk;
using Rays;

public class ItemButtomWithTime : ItemButtom
{
    private const int MIN_COST = 1;

    private float _baseTime;
    private IProgressInterface _progressSource;

    public override int GetCost()
    {
        int lCost = _defaultCost;
        SkuItem item = InventoryController.Instance.GetSkuReference(_skuReference);
        if (item != null)
            lCost = item.cost;

        if (_progressSource != null)
        {
            // Gems
            if (GetCostType() == InventoryItemType.Gems)
            {
                lCost = (int)Mathf.Max(MIN_COST, (float)(_progressSource.Pending() * BackendGameData.Instance.GetIntKey(BackendGameData.Variables.GEMS_TIME_CONVERSION, 1)));
            }
            // Coins
            else
            {
                // For example, a base of 100 at progress 0.25: Lerp gives 75, plus MIN_COST gives
                // 76. The result never drops below 1.
                lCost = (int)Mathf.Max(MIN_COST, MIN_COST + Mathf.Lerp(lCost, 0, _progressSource.GetProgress()));
            }
        }
        return lCost;
    }

    public void SetProgressSource(IProgressInterface pProgressSource)
    {
        _progressSource = pProgressSource;
        OnInventoryUpdated(InventoryItemType.None);
    }

    public void StartHinting()
    {
    }

}
