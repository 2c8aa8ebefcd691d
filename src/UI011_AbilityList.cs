/// <summary>
/// Ability list screen; only its effect kinds are used.
/// </summary>
public class UI011_AbilityList
{
    /// <summary>
    /// Mark2 effect ids (TCardMark2Data.effId1/effId2), grouped as UI005_Battle reads them: the
    /// stat raises 1..8 (as GCardSys reads them), the stat lowers 11..18, and the damage change.
    /// The battle screen tests ranges, so each group must stay contiguous.
    /// </summary>
    public enum ABILITY_KIND : byte
    {
        PT_ATK_BUFF = 1,
        PT_MATK_DEBUFF = 8,
        TEK_ATK_ADD_PER = 11,
        TEC_CRIT_RATE_DEC_PER = 18,
        TEC_HARM_INCR_DEC = 20,
    }
}
