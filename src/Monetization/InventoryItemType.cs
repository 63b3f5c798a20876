namespace Monetization
{
    // Parsed by name from the SKU data; the int value indexes InventoryController._icons and NonSkuButton._currencyImages.
    public enum InventoryItemType
    {
        None,
        Coins,
        Gems,
        Shields,
        Money,
        StarterKit,
        Chests,
        SquadSlot,
        AllSquadSlots,
        DoubleCoins
    }
}
