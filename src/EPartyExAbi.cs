/// <summary>
/// Bonus kinds UI003_CardSupport passes to GFunction.GetSupportAddVal: the ECpSupType values.
/// </summary>
public enum EPartyExAbi
{
    ATT = (int)ECpSupType.AtkBonus,
    DEF = (int)ECpSupType.DefBonus,
    EVD = (int)ECpSupType.DodgeBonus,
    HIT = (int)ECpSupType.HitBonus,
    CRI = (int)ECpSupType.CriBonus,
}
