/// <summary>
/// Kind1 values of UI019_MailBox's requests.
/// </summary>
public enum MsgCmd
{
    /// <summary>12,x: notices and mail.</summary>
    MsgPack = 12,
    /// <summary>15,x: friends.</summary>
    MsgFriend = 15,
    /// <summary>18,x: guild.</summary>
    MsgGuild = 18,
}
