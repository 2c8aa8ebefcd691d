/// <summary>
/// Indexes into GConst.COLOR_AY.
/// </summary>
public enum ECOLOR
{
    /// <summary>[FF0000]</summary>
    RED = 1,
    /// <summary>[00FF00], the first green of the table (a value that went up).</summary>
    VALID = 3,
}
