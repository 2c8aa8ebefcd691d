/// <summary>
/// Kind1 values of mission and shop requests.
/// </summary>
public enum EMsgType
{
    /// <summary>
    /// 5,x: a shop purchase waits on 5,8, the card push that brings the bought card
    /// (NetMsg_005_008), as UI004_Explore's treasure box does.
    /// </summary>
    Shop = 5,
    /// <summary>6,x: missions.</summary>
    Func = 6,
}
