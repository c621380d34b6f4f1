/// <summary>
/// The two kinds of sale: a global sale or a special offer.
/// </summary>
public enum SaleType
{
    GLOBAL_SALE,
    SPECIAL_OFFER
}
