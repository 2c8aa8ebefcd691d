/// <summary>
/// Kind2 values under ECmd.Base.
/// </summary>
public enum EBaseCmd
{
    /// <summary>14,14: spend gems on an item, answered by NetMsg_014_014.</summary>
    DecGem = 14,
}
