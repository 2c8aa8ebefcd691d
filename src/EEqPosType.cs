/// <summary>
/// Equipment slots (index of GData.mRoleEqCardData.CardDataAy, 19 slots). Card0..Card4 are the
/// main cards of UI003_CardSupport's roles 1..5, in the order of UI003_Bag's role tabs: the player's
/// card in slot 6 (index 5), the partners' in slots 1, 2, 14 and 15, as UI003_Bag.B_Order and
/// GetSelectCardCost list them. Card11 and Card12 are the accessory slots whose mark2 effects
/// raise stats and relations. Support5 is the number of support cards per role.
/// </summary>
public enum EEqPosType
{
    Card0 = 5,
    Card1 = 0,
    Card2 = 1,
    Card3 = 13,
    Card4 = 14,
    Support5 = 5,
    Card11 = 11,
    Card12 = 12,
}
