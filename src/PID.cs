/// <summary>
/// Kind1 values of UI026_GuildInfo's requests, passed straight to SendMsg(byte, byte), so they are
/// byte constants.
/// </summary>
public static class PID
{
    /// <summary>14,x: gem purchases.</summary>
    public const byte Inventory = 14;
    /// <summary>18,x: guild.</summary>
    public const byte Social = 18;
}
