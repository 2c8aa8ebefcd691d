/// <summary>
/// Looks of a card picture in UI005_Battle.SetCardState. Values not fixed by the code; chosen in
/// the order SetCardState handles them.
/// </summary>
public enum CARD_STATE
{
    Normal,
    Gray,
    Red,
    UnVisiable,
    Visible,
}
