/// <summary>
/// CommonStr ids passed to GetCommStr(int) and ShowMessageBox(ushort), so they are int constants;
/// each name holds its id.
/// </summary>
public static class ECS
{
    public const int s102 = 102;
    public const int s10014 = 10014;
    public const int s10051 = 10051;
    public const int s10053 = 10053;
    public const int s10060 = 10060;
    public const int s10063 = 10063;
    public const int s10087 = 10087;
    public const int s10088 = 10088;
    public const int s10129 = 10129;
    public const int s30309 = 30309;
}
