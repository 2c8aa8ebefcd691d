/// <summary>
/// Kind1 values passed straight to SendMsg(byte, byte), so they are byte constants.
/// </summary>
public static class EProtocol
{
    /// <summary>15,x: friends and greetings.</summary>
    public const byte UI017 = 15;
}
