/*
 * Describes a sale offer tied to a login day: it adds LoginDay to the SaleItem fields and can fill
 * all of them from a JSON object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferItem : SaleItem
{
    public int LoginDay;

    public SpecialOfferItem() { }

    /// <summary>
    /// Integer fields are read as floats and truncated; currency names must match a Currency name
    /// exactly, or Enum.Parse throws.
    /// </summary>
    public SpecialOfferItem(JSONObject json)
    {
        LoginDay = (int)json.GetField("LoginDay").f;
        PackName = json.GetField("PackName").str;
        SalePercent = (int)json.GetField("SalePercent").f;
        PriceOld = json.GetField("PriceOld").f;
        PriceIdOld = json.GetField("PriceIdOld").str;
        PriceNew = json.GetField("PriceNew").f;
        PriceIdNew = json.GetField("PriceIdNew").str;
        EarnType = (Currency)Enum.Parse(typeof(Currency), json.GetField("EarnType").str);
        Earn = (int)json.GetField("Earn").f;
        BonusType = (Currency)Enum.Parse(typeof(Currency), json.GetField("BonusType").str);
        Bonus = (int)json.GetField("Bonus").f;
        Hours = (int)json.GetField("Hours").f;
    }
}
