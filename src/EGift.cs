/// <summary>
/// Kind2 values under ECommand.Gift.
/// </summary>
public enum EGift
{
    /// <summary>
    /// 2,5 (no payload, no wait): claim today's sign-in gift; rewards arrive as 3,0/5,8. Not fixed
    /// by the code: 5 is the first kind2 of the 2,x group with no other use, and matches block 5 of
    /// 2,3 (the sign-in data).
    /// </summary>
    Get = 5,
    /// <summary>
    /// 2,9: UI001_Daily.ReSend repeats this while IsSend is 1, which GFunction.PostPlayingMsg sets
    /// after sending 2,9; the 2,9 reply (NetMsg_002_009) clears it.
    /// </summary>
    Show = 9,
}
