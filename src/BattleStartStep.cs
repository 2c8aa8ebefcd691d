/// <summary>
/// Opening steps of UI005_Battle.DoNextStep (mBattleStep).
/// </summary>
public enum BattleStartStep
{
    /// <summary>Step 0: the start effect.</summary>
    BattleBegin = 0,
}
