/// <summary>
/// Plain data pairing a song path with a star count; no behaviour.
/// </summary>
public class SongScore
{
    public string Path;
    public int Star;
}
