/*
 * Gives each remote-config value as text or parsed. GetString asks RemoteConfig for the key's enum
 * name and falls back to the shipped Defaults, and GetInt and GetBool parse its result. Some
 * defaults are JSON arrays of reward tiers and sale packs.
 */
using System.Collections.Generic;
using UnityEngine;

//what the remote-config service sent, else the defaults the game ships
public static class RemoteCfg
{
    /// <summary>
    /// Needs an entry for every RemoteKey. GetString indexes it directly, so a key missing here
    /// throws KeyNotFoundException whenever the service sent nothing for it.
    /// </summary>
    public static readonly Dictionary<RemoteKey, string> Defaults = new Dictionary<RemoteKey, string>
    {
        { RemoteKey.LastVersion, Application.version },
        { RemoteKey.ForceUpdate, "0" },
        { RemoteKey.MaxLive, "5" },
        { RemoteKey.RateAtPlayCount, "3" },
        { RemoteKey.RateAtScore, "100" },
        { RemoteKey.RateAtSecondScore, "300" },
        { RemoteKey.SaleAutoShow, "true" },
        { RemoteKey.SaleAutoShowDay, "1" },
        { RemoteKey.ChallengeAutoShow, "true" },
        { RemoteKey.ActiveTryPlay, "true" },
        { RemoteKey.ActiveDirectContinue, "false" },
        { RemoteKey.ActiveFacebook, "false" },
        { RemoteKey.NoteEvent, @"[
            {""count"": 10, ""gold"": {""earnType"": ""GOLD"", ""earn"": 100}, ""diamond"": {""earnType"": ""DIAMOND"", ""earn"": 5}},
            {""count"": 20, ""live"": {""earnType"": ""LIVE"", ""earn"": 2}, ""song"": {""earnType"": ""SONG"", ""earn"": ""Note_Event_Song.mp3""}},
            {""count"": 50, ""gold"": {""earnType"": ""GOLD"", ""earn"": 500}, ""diamond"": {""earnType"": ""DIAMOND"", ""earn"": 20}}
        ]" },
        { RemoteKey.GlobalSale, "[]" },
        { RemoteKey.SpecialOffer, @"[
            {""LoginDay"": 1, ""PackName"": ""Starter Pack"", ""SalePercent"": 50, ""PriceOld"": 1.99, ""PriceIdOld"": ""starter_pack_old"", ""PriceNew"": 0.99, ""PriceIdNew"": ""starter_pack"", ""EarnType"": ""DIAMOND"", ""Earn"": 50, ""BonusType"": ""GOLD"", ""Bonus"": 1000, ""Hours"": 24},
            {""LoginDay"": 2, ""PackName"": ""Infinite Lives"", ""SalePercent"": 60, ""PriceOld"": 4.99, ""PriceIdOld"": ""live24h_pack_old"", ""PriceNew"": 1.99, ""PriceIdNew"": ""live24h_pack"", ""EarnType"": ""LIVE24H"", ""Earn"": 1, ""BonusType"": ""DIAMOND"", ""Bonus"": 20, ""Hours"": 12},
            {""LoginDay"": 3, ""PackName"": ""VIP Pack"", ""SalePercent"": 70, ""PriceOld"": 9.99, ""PriceIdOld"": ""vip_pack_old"", ""PriceNew"": 2.99, ""PriceIdNew"": ""vip_pack"", ""EarnType"": ""VIP"", ""Earn"": 1, ""BonusType"": ""DIAMOND"", ""Bonus"": 50, ""Hours"": 6}
        ]" },
    };

    public static string GetString(RemoteKey key)
    {
        string sent;
        // A sent value wins even if it is empty or malformed; the default serves only an absent
        // key.
        return RemoteConfig.TryGetValue(key.ToString(), out sent) ? sent : Defaults[key];
    }

    public static int GetInt(RemoteKey key)
    {
        // Throws on text that is not an integer, such as "5.0"; MaxLive gives 5 unless the service
        // sent another value.
        return int.Parse(GetString(key));
    }

    public static bool GetBool(RemoteKey key)
    {
        // bool.Parse takes "true" or "false" in any case but throws on "0" or "1", so ForceUpdate,
        // whose default is "0", needs GetInt.
        return bool.Parse(GetString(key));
    }
}
