/// <summary>
/// Kind2 values under MSG_TYPE.MSG_TYPE_FRD.
/// </summary>
public enum FriendAction
{
    /// <summary>15,3 u8 pos, u32 id: accept, answered by NetMsg_015_003.</summary>
    REPLY_AGREE = 3,
    /// <summary>15,8: the request inbox, answered by NetMsg_015_008.</summary>
    CHECKREQUEST = 8,
    /// <summary>
    /// 15,12 u8 pos, u32 id: reject; no reply. Not fixed by the code: a 15,x kind2 with no other
    /// use (the same payload as accept, so it needs its own kind2).
    /// </summary>
    REPLY_REJECT = 12,
}
