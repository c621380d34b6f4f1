/// <summary>
/// Game modes. Only NORMAL exists.
/// </summary>
public enum GameMode
{
    NORMAL
}
