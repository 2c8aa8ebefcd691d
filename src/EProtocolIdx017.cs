/// <summary>
/// Kind2 values under EProtocol.UI017, passed straight to SendMsg(byte, byte), so they are byte
/// constants.
/// </summary>
public static class EProtocolIdx017
{
    /// <summary>15,9 u8 friend slot, u32 id: greet a friend, as UI017_FriendsList sends it.</summary>
    public const byte SayHello = 9;
    /// <summary>15,10: the greeting inbox, answered by NetMsg_015_010.</summary>
    public const byte GetHello = 10;
    /// <summary>
    /// 15,11 u8 0|1: spend greeting points on a ticket; results arrive as 3,0. Not fixed by the
    /// code: a 15,x kind2 with no other use.
    /// </summary>
    public const byte Hello = 11;
}
