/// <summary>
/// Kind1 values of UI001_Daily's requests.
/// </summary>
public enum ECommand
{
    /// <summary>2,x: the daily and "now playing" group.</summary>
    Gift = 2,
}
