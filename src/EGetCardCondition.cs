/// <summary>
/// UI003_Bag states (OpenBag's first argument).
/// </summary>
public enum EGetCardCondition
{
    /// <summary>State 20: pick a support card for UI003_CardSupport.</summary>
    SUPPORT_CARD = 20,
}
