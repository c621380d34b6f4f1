/// <summary>
/// Keys of remote-config values; RemoteCfg looks each one up by its name.
/// </summary>
public enum RemoteKey
{
    LastVersion,
    ForceUpdate,
    MaxLive,
    RateAtPlayCount,
    RateAtScore,
    RateAtSecondScore,
    SaleAutoShow,
    SaleAutoShowDay,
    ChallengeAutoShow,
    ActiveTryPlay,
    ActiveDirectContinue,
    ActiveFacebook,
    NoteEvent,
    GlobalSale,
    SpecialOffer
}
