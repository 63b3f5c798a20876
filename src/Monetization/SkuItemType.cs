/*
 * None, value 0, is what an unset SkuItemType field holds; the others run from Merge (1) to
 * Shield4 (20) in declared order.
 */
namespace Monetization
{
    // Parsed by name from the price XML (sku key).
    public enum SkuItemType
    {
        None,
        Merge,
        Workbench1,
        Workbench2,
        Workbench3,
        StarterMission,
        EasyMission,
        MidMission,
        HardMission,
        CommonChest,
        RareChest,
        EpicChest,
        LegendaryChest,
        Accelerate,
        SquadSlotRent1,
        SquadSlotRent2,
        SquadSlotRent3,
        Shield,
        Shield2,
        Shield3,
        Shield4
    }
}
