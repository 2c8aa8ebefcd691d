/// <summary>
/// TNpcData.npcGender values, as GConst.AVG_NPC_GENDER_*.
/// </summary>
public enum ENpcGender
{
    None = GConst.AVG_NPC_GENDER_UNKNOWN,
    Boy = GConst.AVG_NPC_GENDER_BOY,
    Girl = GConst.AVG_NPC_GENDER_GIRL,
}
