/// <summary>
/// Kinds of notice attachments; an attachment is a reward (u8 kind, u32, u32), so these are the
/// ERewardKind values whose detail UI019_MailBox opens.
/// </summary>
public enum TSvrAddShowKind
{
    /// <summary>A card with a rank (UI002_CardInfo.SetData(id, rank)).</summary>
    ACard = (int)ERewardKind.RankCard,
    /// <summary>A card (UI002_CardInfo.SetData(id)).</summary>
    Card = (int)ERewardKind.NormalCard,
    /// <summary>A reward bag (UI009_CashaponInfo.ShowRewardBag), the kind GFunction.SetReward zooms.</summary>
    CashProp = (int)ERewardKind.Chashapon,
}
