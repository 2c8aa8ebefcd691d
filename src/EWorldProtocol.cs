/// <summary>
/// Login kind1 values.
/// </summary>
public enum EWorldProtocol
{
    /// <summary>1,x: login, as UI001_Login sends 1,1.</summary>
    Game = 1,
}
