/// <summary>
/// Guide marks GFunction.ResendProtocol sends again after a reconnect.
/// </summary>
public enum EGameMsgEvent
{
    /// <summary>The reward guide, the one UI_Newbie.SendMark sends with a 6,11 wait.</summary>
    ApFriendId = (int)ENewbieGuide.Reward,
}
