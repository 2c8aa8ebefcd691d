/// <summary>
/// Player levels that open features.
/// </summary>
public enum eSystemMode
{
    /// <summary>Duels open at GConst.PK_LIMIT_LV.</summary>
    PK = GConst.PK_LIMIT_LV,
}
