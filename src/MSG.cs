/// <summary>
/// Protocol kind1 values under the names GProtocol uses. Each is the kind1 of the reply handler
/// (GProtocol.NetMsg_k1_k2) or of the wait that the same request starts elsewhere with literal ids.
/// </summary>
public static class MSG
{
    public enum ID : byte
    {
        NT_Login    = 1,    // 1,9 time echo
        NT_CB       = 6,    // 6,1 mission mark, as UI_Newbie.SendMark
        NT_Battle   = 7,    // 7,1 battle report
        NT_avmode   = 11,   // 11,x date and chat
        NT_CardShop = 14,   // 14,x items bought with gems
        NT_Activity = 16,   // 16,x activities
    }
}
