/// <summary>
/// Three background kinds; None is value 0 and so the enum's default.
/// </summary>
public enum EAvgDefaultBgType
{
    None,
    Default,
    Hospital,
}
