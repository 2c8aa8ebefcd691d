/// <summary>
/// Account service byte of the 1,1 login request.
/// </summary>
public enum EAccService
{
    /// <summary>The value UI001_Login sends for its own accounts.</summary>
    LocalAccount = 1,
}
