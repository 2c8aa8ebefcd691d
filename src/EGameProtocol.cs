/// <summary>
/// Kind2 values under EWorldProtocol.Game.
/// </summary>
public enum EGameProtocol
{
    /// <summary>1,1 login request.</summary>
    AccountLogin = 1,
}
