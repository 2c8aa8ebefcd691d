/// <summary>
/// Mission kind2 values (kind1 MSG.ID.NT_CB).
/// </summary>
public static class CB
{
    public enum ID : byte
    {
        /// <summary>u16 mission id marked done; 6,1 as UI_Newbie.SendMark sends it.</summary>
        FinMission = 1,
    }
}
