/// <summary>
/// Line modes. Only THREE exists.
/// </summary>
public enum LineMode
{
    THREE
}
