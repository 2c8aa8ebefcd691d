/// <summary>
/// Result byte of the 16,11 boss fight reply. Results below Ready are refusals shown as CommonStr
/// 10046 + result; Ready is the first value past them (10048 is another text), and 100 is the
/// damage report.
/// </summary>
public enum ActivityBossResult
{
    Ready = 2,
}
