/// <summary>
/// Kind1 values of UI021_Setting's requests.
/// </summary>
public enum ECommProtocol
{
    /// <summary>2,x: serial code and binding, answered by NetMsg_002_007 and NetMsg_002_008.</summary>
    E_OtherSys = 2,
}
