/// <summary>
/// Character indexes past the six regular characters.
/// </summary>
public static class Sponsor
{
    public enum ID : byte
    {
        /// <summary>Index 6: the seventh special-date record (GData.mRoleAchValue.spDateRec has 7).</summary>
        Louis = 6,
    }
}
