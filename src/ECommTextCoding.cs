/// <summary>
/// CommonStr ids shown for a missing club or guild name. Values not fixed by the code; chosen in a
/// range no other text uses.
/// </summary>
public enum ECommTextCoding
{
    Club_None = 39001,
    Guild_NoGuild = 39002,
}
