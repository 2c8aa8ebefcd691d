/// <summary>
/// Mission condition kinds UI004_Explore reports (EMissionCondKind values).
/// </summary>
public enum GMissionCond
{
    /// <summary>One explore step walked.</summary>
    TotalWalk = (int)EMissionCondKind.Search,
}
