namespace Monetization
{
    // The names are the keys of Resources Skus/Skus (SkusData.GetSku uses ToString); SKU_DOUBLE_COUNS is spelled as the code spells it.
    public enum MoneySkus
    {
        SKU_COINS_BAG1,
        SKU_COINS_BAG2,
        SKU_COINS_BAG3,
        SKU_COINS_BAG4,
        SKU_COINS_BAG5,
        SKU_COINS_BAG6,
        SKU_GEMS_BAG1,
        SKU_GEMS_BAG2,
        SKU_GEMS_BAG3,
        SKU_GEMS_BAG4,
        SKU_GEMS_BAG5,
        SKU_GEMS_BAG6,
        SKU_COMMON_REVIVAL_TIME_REDUCTION,
        SKU_RARE_REVIVAL_TIME_REDUCTION,
        SKU_EPIC_REVIVAL_TIME_REDUCTION,
        SKU_LEGENDARY_REVIVAL_TIME_REDUCTION,
        SKU_MASTER_REVIVAL_TIME_REDUCTION,
        SKU_DEFINITE_REVIVAL_TIME_REDUCTION,
        STARTER_KIT,
        SKU_DOUBLE_COUNS,
        SKU_SQUAD_SLOT2,
        SKU_SQUAD_SLOT3,
        SKU_SQUAD_SLOT4,
        SKU_SQUAD_SLOT_UNLOCK_ALL
    }
}
