/// <summary>
/// Kind2 values under Cmd.SCREEN_CODE.
/// </summary>
public enum ScreenCmd
{
    /// <summary>17,1 u16 achievement: claim its reward, answered by NetMsg_017_001.</summary>
    GET_ACH_REWARD = 1,
}
