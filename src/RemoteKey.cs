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
    NoteEvent,
    GlobalSale,
    SpecialOffer
}
