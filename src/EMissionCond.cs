/// <summary>
/// Mission condition kinds GProtocol reports: the EMissionCondKind value each one counts, read
/// from the value passed with it and what GMissionMgr checks for that kind.
/// </summary>
public enum EMissionCond
{
    BattleTimes = (int)EMissionCondKind.War,
    GetCard = (int)EMissionCondKind.GetCard,
    CardUpgrade = (int)EMissionCondKind.PowerUp,
    UpgradeRank = (int)EMissionCondKind.RankUp,
    MainDateNo3 = (int)EMissionCondKind.NormalDate,
    MainChat = (int)EMissionCondKind.Chat,
    Relation = (int)EMissionCondKind.RelationRank,
    RectifyUnitLv = (int)EMissionCondKind.Level,
    RectifyWorkCoinLimit = (int)EMissionCondKind.AllMoney,
    RectifyAbility = (int)EMissionCondKind.StudyPower,
    CardFragment = (int)EMissionCondKind.GetFragment,
    HasCardFrag = (int)EMissionCondKind.FragmentNum,
    GuildRes = (int)EMissionCondKind.SacGuildRes,
    CouponAmount = (int)EMissionCondKind.GetEvtTicket,
    CardRankUpgrade = (int)EMissionCondKind.NewEvo,
    UpperRelation = (int)EMissionCondKind.RelationUp,
    LowerRelation = (int)EMissionCondKind.RelationDn,
}
