/// <summary>
/// Energy kinds UI011_Energy.SetKindCost takes (1 action, 2 date, 3 duel), as NetMsg_014_013
/// maps the 14,13 item numbers (4-6, 8 action; 2, 3, 7 date; 11, 12 duel) to them.
/// </summary>
public enum ItemType
{
    Energy = 1,
    EvoPoint = 2,
    MaxMark2 = 3,
}
