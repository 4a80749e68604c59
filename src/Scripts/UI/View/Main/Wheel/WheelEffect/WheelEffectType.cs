/// <summary>
/// Numeric codes for wheel effect kinds; the values are not contiguous.
/// </summary>
public enum WheelEffectType
{
    Coin = 1,
    RandomCoin = 3,
    NoobCoin = 5,
    SuperCoin = 6,
    BetCoin = 8,
    WheelCoin = 10,
}
