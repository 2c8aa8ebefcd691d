/// <summary>
/// Mission ids of guides.
/// </summary>
public enum MissionIdMain
{
    /// <summary>
    /// The time-limit guide's mark: GFunction.TimeLimitTutorial starts that guide while this
    /// mission is not cleared.
    /// </summary>
    REORDER_CARD = (int)ENewbieGuide.TimeLimit,
}
