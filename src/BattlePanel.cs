/// <summary>
/// Panels of UI005_Battle (mPanels index). Panels below Panel5 are the ones a battle starts with.
/// </summary>
public enum BattlePanel
{
    Panel5 = 5,
}
