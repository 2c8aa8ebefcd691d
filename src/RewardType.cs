/// <summary>
/// Reward kinds (ERewardKind values) under another name.
/// </summary>
public enum RewardType
{
    Fragment = (int)ERewardKind.Fragment,
}
