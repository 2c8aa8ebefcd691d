/// <summary>
/// Bonus kinds of GFunction.GetSupportVal, numbered as the star kinds it passes to
/// GCardSys.GetStarNum (1 attack, 2 defence, 3 dodge, 4 hit, 5 critical).
/// </summary>
public enum ECpSupType
{
    AtkBonus = 1,
    DefBonus = 2,
    DodgeBonus = 3,
    HitBonus = 4,
    CriBonus = 5,
}
