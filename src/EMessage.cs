/// <summary>
/// CommonStr ids of message boxes.
/// </summary>
public enum EMessage
{
    /// <summary>The text the code shows whenever coins are short (UI025_CheerPK, UI026_GuildBattle).</summary>
    Label_LackMoney = 31,
}
