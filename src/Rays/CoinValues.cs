namespace Rays
{
    // None is 0 and the coins are 1..4: HitAreaScript draws a coin with (CoinValues)Random.Range(1, 4).
    public enum CoinValues
    {
        None,
        LowValue,
        MidValue,
        HighValue,
        VeryHighValue
    }
}
