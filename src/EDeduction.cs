/// <summary>
/// Payment kinds: indexes into GData.mMyCardValueDicAy. Value not fixed by the code; IAP is the
/// kind after the three prepaid-card kinds UI009_AndroidPrepaid offers (0-2).
/// </summary>
public enum EDeduction
{
    IAP = 3,
}
