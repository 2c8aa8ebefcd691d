/// <summary>
/// Ranks from None at 0 up to Fifth at 5, each set explicitly.
/// </summary>
public enum CardRank
{
    None    = 0,
    First   = 1,
    Second  = 2,
    Third   = 3,
    Fourth  = 4,
    Fifth   = 5
}
