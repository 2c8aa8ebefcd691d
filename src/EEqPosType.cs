/// <summary>
/// Equipment slots (index of GData.mRoleEqCardData.CardDataAy, 19 slots), each named after its
/// index: Card0..Card4 are the five roles' main cards, Card11 and Card12 the accessory slots whose
/// mark2 effects raise stats and relations. Support5 is the number of support cards per role.
/// </summary>
public enum EEqPosType
{
    Card0 = 0,
    Card1 = 1,
    Card2 = 2,
    Card3 = 3,
    Card4 = 4,
    Support5 = 5,
    Card11 = 11,
    Card12 = 12,
}
