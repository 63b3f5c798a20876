// Serialized on TriggerPowerUpBanner; values in the order the banner lists them.
public enum UniqueEffectActionType
{
    CoinsRainTrigger,
    FreezeBombsTrigger,
    DashPowerUpTrigger,
    ShortDashTrigger,
    CoinsBombsTrigger,
    InvincibilityTrigger,
    MagnetTrigger,
    FreezeTime,
    WallsTrigger,
    GemsShowerTrigger,
    GuardsPopup
}
