/// <summary>
/// Five areas with implicit values 0 to 4, in declaration order.
/// </summary>
public enum EArea
{
    Taiwan,
    HK,
    Japan,
    Mala,
    China,
}
