/// <summary>
/// Battle kind2 values (kind1 MSG.ID.NT_Battle).
/// </summary>
public static class Battle
{
    public enum ID : byte
    {
        /// <summary>The 7,1 battle report that every fight request waits for.</summary>
        AtkCal = 1,
    }
}
