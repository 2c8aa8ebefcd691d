/// <summary>
/// Kind2 values under ECmd.TalkSlaveTalk.
/// </summary>
public enum ECmdSubPlayer
{
    /// <summary>11,20: the info broker menu, answered by NetMsg_011_020.</summary>
    Gal = 20,
}
