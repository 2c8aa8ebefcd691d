/// <summary>
/// Effect ids passed to EffectPos.PlayEff(int), so they are int constants. The card level-up
/// effects are the Ef3001-Ef3010 that UI003_Bag preloads (mUpdateEffID): one per consumed-card
/// slot, then the closing effect.
/// </summary>
public static class EFFID
{
    public const int UP_EAT_E1 = 3001;
    public const int UP_EAT_E2 = 3002;
    public const int UP_EAT_E3 = 3003;
    public const int UP_EAT_E4 = 3004;
    public const int UP_EAT_E5 = 3005;
    public const int UP_EAT_E6 = 3006;
    public const int UP_EAT_E7 = 3007;
    public const int UP_EAT_E8 = 3008;
    public const int UP_EAT_E9 = 3009;
    public const int UP_EAT_ED = 3010;
}
