/// <summary>
/// Club prize kinds; a prize kind is a reward kind (GFunction.SetReward).
/// </summary>
public enum EClubDetail_Prize
{
    None = (int)ERewardKind.None,
    Card1 = (int)ERewardKind.RankCard,
    Card2 = (int)ERewardKind.NormalCard,
}
