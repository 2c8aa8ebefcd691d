/// <summary>
/// Sizes of explore data, as int constants for int loop counters.
/// </summary>
public static class ExploLimit
{
    /// <summary>Length of TExploData.CollectCard.</summary>
    public const int CollectCrdLen = 5;
}
