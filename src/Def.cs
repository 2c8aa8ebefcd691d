/// <summary>
/// Integer constants compared with int loop counters, so they are int constants.
/// </summary>
public static class Def
{
    /// <summary>Card slots on one bag page of UI003_Bag.</summary>
    public const int INT_15 = 15;
}
