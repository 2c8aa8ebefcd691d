/// <summary>
/// Mission ids, named after their number.
/// </summary>
public enum EMissionType
{
    /// <summary>Account linked, as GProtocol marks after a Facebook login or binding.</summary>
    E_280 = 280,
}
