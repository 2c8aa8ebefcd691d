/// <summary>
/// CommonStr ids of UI021_Setting's login failure box.
/// </summary>
public enum ECommTextCategory
{
    /// <summary>The title UI001_Start uses on every login failure box.</summary>
    TITLE_ERR = 10130,
    /// <summary>Not fixed by the code: the id after that box's texts 10131-10137.</summary>
    MSG_LOGIN_FAILED = 10138,
}
