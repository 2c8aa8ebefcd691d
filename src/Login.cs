/// <summary>
/// Login group kind2 values (kind1 MSG.ID.NT_Login).
/// </summary>
public static class Login
{
    public enum ID : byte
    {
        /// <summary>Echo of the server's 1,9 time ping, sent back on the same pair.</summary>
        ReceiveTime = 9,
    }
}
