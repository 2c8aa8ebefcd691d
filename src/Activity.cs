/// <summary>
/// Activity kind2 values (kind1 MSG.ID.NT_Activity).
/// </summary>
public static class Activity
{
    public enum ID : byte
    {
        /// <summary>16,0 activity list, as UI001_Main sends it.</summary>
        ActivityList = 0,
        /// <summary>16,3 u16 activity id: join, as UI023_Activity sends it after the cost panel.</summary>
        SetActivityJoin = 3,
        /// <summary>16,40 u8 activity kind: guild battle info, as UI026_GuildBattle sends it.</summary>
        GBActInfo = 40,
    }
}
