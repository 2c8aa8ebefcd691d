/// <summary>
/// Protocol kind1 values passed straight to SendMsg(byte, byte), so they are byte constants.
/// Each is the kind1 of the reply handler for the request sent with it.
/// </summary>
public static class ECmd
{
    /// <summary>2,x: 2,4 sets the head picture, as UI017_SocialInfo sends it.</summary>
    public const byte Friend = 2;
    /// <summary>11,x: talk to a character, answered by NetMsg_011_000.</summary>
    public const byte TalkSlaveTalk = 11;
    /// <summary>14,14: buy with gems, answered by NetMsg_014_014.</summary>
    public const byte Base = 14;
    /// <summary>14,21: purchase bonus list, answered by NetMsg_014_021.</summary>
    public const byte StoreKit = 14;
}
