/// <summary>
/// Guild building groups; group indexes start at 1 (UI026_GuildBuild) and end at 7.
/// </summary>
public enum EBuildGrpIdx
{
    Resource = 1,
}
