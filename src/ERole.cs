/// <summary>
/// Role slots of UI003_CardSupport (btnEq_1..btnEq_5), in the order of UI003_Bag's role tabs:
/// the player, then partners 1 to 4. The tool slots are the last two, which unlock at levels 35
/// and 50 as UI003_Bag.B_P3Card/B_P4Card do. Value of WEAPON not fixed by the code; chosen as the
/// player's slot, whose support cards are equipment.
/// </summary>
public enum ERole
{
    WEAPON = 1,
    TOOL1 = 4,
    TOOL2 = 5,
}
