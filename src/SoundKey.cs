/// <summary>
/// Sounds to play; each value indexes SoundManager's clips array.
/// </summary>
public enum SoundKey
{
    CLICK,
    BUY
}
