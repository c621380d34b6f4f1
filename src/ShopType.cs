/// <summary>
/// Shop tabs; with NONE, PremiumShop.Init picks its tab by currency.
/// </summary>
public enum ShopType
{
    NONE = 0,
    FREE,
    TREASURE
}
