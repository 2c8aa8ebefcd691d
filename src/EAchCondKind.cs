/// <summary>
/// Only None is explicit; the rest count up from 1, so Work is 1 and HiddenEnd 22, and reordering
/// shifts later values.
/// </summary>
public enum EAchCondKind
{
    None            = 0,
    Work,           // 打工
    Study,          // 學習
    Enhance,        // 強化
    RankUp,         // 進行升階
    Date,           // 和卡片約會
    Chat,           // 和卡片聊天
    ExploreCate,    // 完成XX的探索
    ClubLv,         // 社團等級達到XX
    StudyPower,     // 學力值達到XX
    Level,          // 會長等級尋達到XX
    Money,          // 擁有XX金錢
    Relation,       // 好感度達到XX以上的卡片數量
    FallInLove,     // 戀愛卡片數量
    CGCollect,      // CG全部解鎖
    CardSet,        // 套裝卡片
    PK,             // 贏得PK
    ExploreId,      // 完成指定探索
    SpDate,         // 特別約會
    MaxCardPower,   // 持有一張卡片戰力爆100萬以上
    MaxCardHp,      // 持有一張卡片HP爆100000以上
    CardGet,        // 取得卡片
    HiddenEnd // puncategory.czv 表格下一個Category 值, 只是指到最後一個隱藏的主線活動而已, 沒有實際條件
}
