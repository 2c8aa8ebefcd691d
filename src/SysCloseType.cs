/// <summary>
/// Status byte of the 1,10 close message; its text is CommonStr 100 + status.
/// </summary>
public enum SysCloseType
{
    /// <summary>100 + 9 = 109, the text Main shows when a newer version is needed.</summary>
    LastVersion = 9,
}
