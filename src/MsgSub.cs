/// <summary>
/// Kind2 values of UI019_MailBox's requests, one enum per MsgCmd group; each is the kind2 of the
/// GProtocol handler that answers it.
/// </summary>
public static class MsgSub
{
    public enum MsgPack
    {
        /// <summary>12,2 u8 idx, u32 sn: notice content.</summary>
        SPackgeContent_Req = 2,
        /// <summary>12,3 u8 idx, u32 sn: take a notice's attachment.</summary>
        SPackgeGetReward_Req = 3,
        /// <summary>12,4 u8 n, n x (u8 idx, u32 sn): delete notices.</summary>
        BackUpPackge_Req = 4,
        /// <summary>12,11: the player mail list.</summary>
        SPackgeSlim_Req = 11,
        /// <summary>12,12 u8 idx, u32 sn: mail content.</summary>
        MailMsgContent_Req = 12,
        /// <summary>12,13 u8 n, n x (u8 idx, u32 sn): delete mails.</summary>
        MMsgDel_Req = 13,
        /// <summary>12,14 u8 kind, u32 to, str title, str body: send a mail.</summary>
        SendMMsg_Req = 14,
    }

    public enum MsgFriend
    {
        /// <summary>15,5: the friend list, as UI017_FriendsList sends it.</summary>
        FriendList_Req = 5,
    }

    public enum MsgGuild
    {
        /// <summary>18,45: the guild member list, answered by NetMsg_018_045.</summary>
        GuildMemberList_Req = 45,
    }
}
