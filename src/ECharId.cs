/// <summary>
/// Indexes into GData.mRelation.relationAy (character index - 1).
/// </summary>
public enum ECharId
{
    /// <summary>The sixth character (index 6, NPC GConst.CHAR_SIX_NPC_ID), the hospital visit.</summary>
    EriCho = 5,
}
