/// <summary>
/// Kind2 values under ECmd.Friend.
/// </summary>
public enum EFriend
{
    /// <summary>2,4 (u8 bag, u8 slot, u16 card): all zero resets the head picture.</summary>
    InviteSetChk = 4,
}
