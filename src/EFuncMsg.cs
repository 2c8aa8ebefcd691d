/// <summary>
/// Kind2 values under EMsgType.
/// </summary>
public enum EFuncMsg
{
    /// <summary>5,8 u16 row, u16 card, u16 count; the wait ends on the 5,8 card push.</summary>
    Func_Buy = 8,
    /// <summary>6,8 u8 pos, u16 mission: claim a mission reward, answered by NetMsg_006_008.</summary>
    Func_FinishMission = 8,
}
