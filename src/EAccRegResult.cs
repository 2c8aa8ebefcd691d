/// <summary>
/// First field (i32) of the 1,1 login request.
/// </summary>
public enum EAccRegResult
{
    /// <summary>The same value UI001_Login sends there: the client version.</summary>
    GsLoginAcc = GDefine.VERSION,
}
