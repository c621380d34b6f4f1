/// <summary>
/// Reward and price kinds. Their lower-cased names build icon sprite names such as icon_gold.
/// </summary>
public enum Currency
{
    NONE = 0,
    FREE,
    GOLD,
    DIAMOND,
    LIVE,
    LIVE24H,
    VIP,
    ADS,
    SONG,
    COMING_SOON
}
