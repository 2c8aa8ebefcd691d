/// <summary>
/// TNpcData.npcGender values, as GConst.AVG_NPC_GENDER_*.
/// </summary>
public enum E_SEX
{
    Male = GConst.AVG_NPC_GENDER_BOY,
    Female = GConst.AVG_NPC_GENDER_GIRL,
}
