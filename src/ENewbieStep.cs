/// <summary>
/// Guide step numbers (UI_Newbie.mCurStepNum), named after their number.
/// </summary>
public enum ENewbieStep
{
    E_015 = 15,
}
