/// <summary>
/// A sale pack with its old and new prices and store ids, reward and bonus, duration and end time;
/// the field names match the keys in the SpecialOffer config entries.
/// </summary>
public class SaleItem
{
    public string PackName;
    public int SalePercent;
    public float PriceOld;
    public string PriceIdOld;
    public float PriceNew;
    public string PriceIdNew;
    public Currency EarnType;
    public int Earn;
    public Currency BonusType;
    public int Bonus;
    public int Hours;
    public double EndCheck; //unix seconds

    public SaleItem()
    {
    }

    /// <summary>
    /// Copies every field one by one, so a new field must be added here as well.
    /// </summary>
    public SaleItem(SaleItem item)
    {
        PackName = item.PackName;
        SalePercent = item.SalePercent;
        PriceOld = item.PriceOld;
        PriceIdOld = item.PriceIdOld;
        PriceNew = item.PriceNew;
        PriceIdNew = item.PriceIdNew;
        EarnType = item.EarnType;
        Earn = item.Earn;
        BonusType = item.BonusType;
        Bonus = item.Bonus;
        Hours = item.Hours;
        EndCheck = item.EndCheck;
    }
}
