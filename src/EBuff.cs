/// <summary>
/// 14,14 item numbers of the guild's gem purchases.
/// </summary>
public enum EBuff
{
    /// <summary>Item 18: finish a build at once, as UI026_GuildBuild sends it.</summary>
    PveGuild_GuildLvUp = 18,
    /// <summary>Item 20: rename the guild; NetMsg_014_014 reads the new name for it.</summary>
    PveGuild_ChangeName = 20,
}
