/// <summary>
/// Step kinds of the 7,1 battle report: each step is u8 kind, then its fields, which
/// BattleSys.SetStepData reads into TBattleStepData. UI005_Battle plays the same values under the
/// names BattleSys.battle_kind.BattleKind*; the values are one set shared by BattleSys,
/// UI005_Battle and the game server. Values not fixed by the code; chosen from 1 in the order
/// SetStepData lists them (0 is the empty step GetData(0) returns).
/// <code>
/// kind                      fields                                       played as
///  1 WAR_END                u8 result, u16 revive price, u16 power revive GetRival (result screen)
///  2 DAMAGE                 u8 attacker, u8 target, u8 attack_result,
///                           u32 damage, u32 target hp                    Attack
///  3 DODGE                  u8 slot, u32 hp                              ChangeHp
///  4 RECOVER                u8 slot, u32 hp                              UseSkillMiss
///  5 CHR_ADD                u8 slot, u16 card                            TimeOut (helper card comes in)
///  6 SKILL                  u8 slot, u16 skill                           UseSkill
///  7 BUFF                   u8 side slot, u16 card                       AddHelp
///  8 COUNTER                u8 slot hit, u8 attack_result, u32 damage,
///                           u32 hp                                       AttackMiss
///  9 CHR_DEL                u8 slot, u16 card                            TimeOutMiss (card leaves)
/// 10 PLAYER_WIN             u8 result, u16 x4, u8, u32 enemy id           PkResult
/// 11 CARD_FALL              u8 slot                                      Kill
/// 12 REWARD                 u16 friend card, u16 level, u16 buff card     FriendHelp
/// 13 PLAYER_FAIL            u8 result, u32, u8, u8                        CheerPkResult
/// 14 REWARD_DATA            TRewardData (not a step: the reward list)
/// 15 BATTLE_OVER            nothing (not a step)
/// 16 CHR_CHANGE             u16 card (slot byte stays 0: own side)        ReBattleHelp
/// 17 COMBO                  u8 slot, u16 union buff                       UnionEff
/// 18 COROSSEUM_PLAYER_FAIL  u8 result, u32, u8, u8, u8                    GvGResult
/// 19 ARENA_PLAYER_FAIL      u8 result, u32, u8, u32, u8                   PkActResult
/// 20 RANDOM_CMBO            u8 side (1 own), u16 combo                    combo lists, shown before the fight
/// </code>
/// </summary>
public enum EBattleFunc : byte
{
    WAR_END = 1,
    DAMAGE = 2,
    DODGE = 3,
    RECOVER = 4,
    CHR_ADD = 5,
    SKILL = 6,
    BUFF = 7,
    COUNTER = 8,
    CHR_DEL = 9,
    PLAYER_WIN = 10,
    CARD_FALL = 11,
    REWARD = 12,
    PLAYER_FAIL = 13,
    REWARD_DATA = 14,
    BATTLE_OVER = 15,
    CHR_CHANGE = 16,
    COMBO = 17,
    COROSSEUM_PLAYER_FAIL = 18,
    ARENA_PLAYER_FAIL = 19,
    RANDOM_CMBO = 20,
}
