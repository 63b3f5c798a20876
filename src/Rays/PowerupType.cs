namespace Rays
{
    // None (0) is CharacterData's default for multipliedPowerUp.
    public enum PowerupType
    {
        None,
        Cubezilla,
        SpeedBoost,
        CoinPowerup,
        FreezePowerup,
        WallPowerup,
        Shield
    }
}
