/// <summary>
/// Indexes into GConst.NICO_COLOR_AY.
/// </summary>
public enum ENicoColor
{
    /// <summary>[FFFF00]</summary>
    Yellow = 4,
}
