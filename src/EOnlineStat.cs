/// <summary>
/// Online status of a player (index into GConst.ONLINE_STAT_PIC): 0 is online (the friend list
/// greys out every other value), and an unknown value is clamped to 3 (UI017_FriendsSearch).
/// </summary>
public enum EOnlineStat
{
    eOn = 0,
    eOff = 3,
}
