/// <summary>
/// Battle kinds: byte 2 of the 7,1 battle report (BattleSys.BattleKind). BattleSys reads a tail
/// after the steps by kind; UI005_Battle names the same values BattleSys.battle_kind.BattleKind*
/// and picks the screen to return to by them. The values are one set shared by BattleSys,
/// UI005_Battle and the game server. Only PIRATE is fixed by the code (3: UI023_BossExplore.
/// EndBattle and NetMsg_016_011 use 3 for the boss challenge); the others are chosen in order.
/// <code>
/// 0 PRACTICE             no tail
/// 1 STORY                no tail (boss-activity explore battles, which carry no helper data)
/// 2 ELITE                explore battles; if the result is 0: u8 help, then TFriendHelpData when it is 2
/// 3 PIRATE               boss challenge (16,11); no tail
/// 4 PLAYER_GRAB          duel (UI023_PK): str, str enemy name, u8 rank nick
/// 5 CHALLENGE_ARENA      PK ranking (UI023_PKRankAct): u32, str, str, u8 rank nick
/// 6 CHALLENGE_COROSSEUM  guild battle (UI026_GuildBattle): u32, str, str, u8 rank nick, u16 head id, u16 head level
/// 7 ARENA_NUMBER_SEVEN   cheer (UI025_CheerPK): u32, u32, str, str, u8 rank nick
/// </code>
/// </summary>
public enum EBattleKind : byte
{
    PRACTICE = 0,
    STORY = 1,
    ELITE = 2,
    PIRATE = 3,
    PLAYER_GRAB = 4,
    CHALLENGE_ARENA = 5,
    CHALLENGE_COROSSEUM = 6,
    ARENA_NUMBER_SEVEN = 7,
}
