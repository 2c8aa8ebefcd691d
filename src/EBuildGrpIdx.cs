/// <summary>
/// Guild build slots: slot 0 (Resource) is the guild's own level-up, whose timer and finish come as
/// slot 0 of 18,31, 18,46 and 18,49 (GFunction.GetGuildBuildTime(0)); the buildings are groups 1 to
/// 7. GData.mSelfBuildAy holds the eight slots 0 to 7.
/// </summary>
public enum EBuildGrpIdx
{
    Resource = 0,
}
