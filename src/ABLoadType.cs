/// <summary>
/// Three states with implicit values 0, 1 and 2, in declaration order.
/// </summary>
public enum ABLoadType
{
    New,
    Loading,
    Ok
}
