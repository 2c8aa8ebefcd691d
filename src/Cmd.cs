/// <summary>
/// Kind1 values of UI020_AchievementInfo's requests.
/// </summary>
public enum Cmd
{
    /// <summary>17,x: achievements.</summary>
    SCREEN_CODE = 17,
}
