/// <summary>
/// Two anchor presets: horizontal stretch, and vertical stretch.
/// </summary>
public enum AnchorPresets
{
    HorStretchMiddle,
    VertStretchCenter
}
