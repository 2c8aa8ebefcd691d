/// <summary>
/// Values are explicit with a gap at 11; keep them unchanged.
/// </summary>
public enum ActivityKind
{
    EKING    = 1,   //國王活動
    /// <summary>
    /// Kept out of NetMsg_016_004's ActID preset. Value not fixed by the code; chosen as the free
    /// kind 2, the explore save slot (mExploSav[2]) UI023_BossExplore uses for the boss activity.
    /// </summary>
    BossExplo = 2,
    EACT1    = 3,
    EACT2    = 4,
    EACT3    = 5,
    CHEER    = 6,   //冬交活動
    EACT4    = 7,
    EACT5    = 8,
    EACT6    = 9,
    EACT7    = 10,
    GACT1    = 12,
    GACT2    = 13,
    GACT3    = 14,
    GBAT     = 15,  //公會戰
    SPK      = 16,  //限時活動
    GKING    = 17,  //公會國王
}
