/// <summary>
/// Three kinds whose values 0, 1 and 2 are set explicitly.
/// </summary>
public enum CardInfoKind
{
    Detail = 0,
    Result = 1,
    RewardBag = 2
}
