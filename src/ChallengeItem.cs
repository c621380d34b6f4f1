/// <summary>
/// A challenge: song path, cap and amount earned so far.
/// </summary>
public class ChallengeItem
{
    public string Path;
    public int Cap;
    public int Earn;
}
