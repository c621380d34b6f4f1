/*
 * A sale read from one JSON object. Numbers come from the f field and strings from str, and
 * EarnType and BonusType must name Currency members.
 */
using System;

public class GlobalSaleItem : SaleItem
{
    public double StartTime; //unix seconds
    public double EndTime;

    public GlobalSaleItem(JSONObject json)
    {
        StartTime = json.GetField("StartTime").f;
        EndTime = json.GetField("EndTime").f;
        PackName = json.GetField("PackName").str;
        // Casting cuts fractions toward zero, so 20.9 becomes 20.
        SalePercent = (int)json.GetField("SalePercent").f;
        PriceOld = json.GetField("PriceOld").f;
        PriceIdOld = json.GetField("PriceIdOld").str;
        PriceNew = json.GetField("PriceNew").f;
        PriceIdNew = json.GetField("PriceIdNew").str;
        // Enum.Parse throws if the name matches no Currency member.
        EarnType = (Currency)Enum.Parse(typeof(Currency), json.GetField("EarnType").str);
        Earn = (int)json.GetField("Earn").f;
        BonusType = (Currency)Enum.Parse(typeof(Currency), json.GetField("BonusType").str);
        Bonus = (int)json.GetField("Bonus").f;
        Hours = (int)json.GetField("Hours").f;
    }
}
