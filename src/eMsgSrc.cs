/// <summary>
/// Kind1 values of UI001_Menu's requests, passed straight to SendMsg(byte, byte), so they are byte
/// constants. Each is the kind1 of the handler that answers the request.
/// </summary>
public static class eMsgSrc
{
    /// <summary>2,x</summary>
    public const byte eUser = 2;
    /// <summary>12,x</summary>
    public const byte eGlobal = 12;
    /// <summary>16,x</summary>
    public const byte eDuel = 16;
    /// <summary>18,x</summary>
    public const byte eTask = 18;
}
