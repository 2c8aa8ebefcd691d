/// <summary>
/// Kind2 values of UI026_GuildInfo's requests; each is the kind2 of the GProtocol handler that
/// answers it.
/// </summary>
public enum SID
{
    /// <summary>14,14 u16 item, u32 price, ...: buy with gems.</summary>
    EUseShopItem = 14,
    /// <summary>18,31 u32 guild: guild data.</summary>
    EGetDataInfo = 31,
    /// <summary>18,33 u32 guild: apply to join.</summary>
    EJoinGuild = 33,
    /// <summary>18,35 str: guild comment.</summary>
    EChangeGuildComment = 35,
    /// <summary>18,42 u16 icon: guild icon.</summary>
    ESelectGuildIcon = 42,
    /// <summary>18,44 u16 building group (0 = the guild), u8 level: start a level-up.</summary>
    EStartGuildBuild = 44,
}
