/// <summary>
/// Result kind2 values under EWorldProtocol.Game.
/// </summary>
public enum GError
{
    /// <summary>1,0: the login result, answered by NetMsg_001_000; UI001_Login waits on it too.</summary>
    ErrorNone = 0,
}
