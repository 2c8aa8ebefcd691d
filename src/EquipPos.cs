/// <summary>
/// Equipment positions of the 5,x replies: positions from SupportA1 on are support cards,
/// position - SupportA1 indexing GData.mRoleEqSupportData.supportCardAy.
/// </summary>
public enum EquipPos
{
    SupportA1 = (int)EEqPos.CARD_SUPPORT1,
}
