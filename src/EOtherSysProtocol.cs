/// <summary>
/// Kind2 values under ECommProtocol.E_OtherSys.
/// </summary>
public enum EOtherSysProtocol
{
    /// <summary>2,7 str code: redeem a serial code, answered by NetMsg_002_007.</summary>
    E_GetItem = 7,
    /// <summary>2,8 u8 sns, str token: bind an account, answered by NetMsg_002_008.</summary>
    E_Binding = 8,
}
