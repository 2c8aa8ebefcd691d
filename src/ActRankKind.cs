/// <summary>
/// Values are implicit from 0, so inserting an entry shifts later ones.
/// </summary>
public enum ActRankKind
{
    Old,        // 暫時幫作舊的活動。之前沒有勾選活動的獲獎對象。
    Mine,       // 個人獎勵
    Ten,        // 前十名獎勵
    Friend,     // 好友的成績(自己的成績其實不會走這個流程)
    MyGuild,    // 對方所屬公會的成績(對自己來說就是自己的公會)
    Guild20,    // 前20名公會獎勵 (自己是第3名的時候, 要可以抓到2~22名的公會名稱及club icon)
    MemberScore, // 查看對手社團所有社員的SCORE
    KingGuild, // User activity PK組隊活動社團王
}
