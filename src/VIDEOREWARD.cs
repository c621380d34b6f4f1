/// <summary>
/// Reward kinds: try play and song unlock.
/// </summary>
public enum VIDEOREWARD
{
    TRYPLAY,
    UNLOCK_SONG
}
