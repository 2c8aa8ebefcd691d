/// <summary>
/// A character's special status (relation npcSpStat); 0 is the plain state, others select the
/// "_N" pictures.
/// </summary>
public enum ENpcSpStat
{
    Normal = 0,
}
