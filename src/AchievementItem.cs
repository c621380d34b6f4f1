/// <summary>
/// An achievement entry that holds only its Earn amount.
/// </summary>
public class AchievementItem
{
    public int Earn;
}
