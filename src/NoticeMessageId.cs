/// <summary>
/// Notice message kinds, with NONE as 0.
/// </summary>
public enum NoticeMessageId
{
    NONE = 0,
    NOT_ENOUGH_DIAMON,
    NOT_ENOUGH_LIVE
}
