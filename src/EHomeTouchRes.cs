/// <summary>
/// Touch result byte of the 11,14 reply (UI012_AvgMode.DoShowTouchResult: 1 reacts and allows
/// another touch, 2 plays once and leaves home mode).
/// </summary>
public enum EHomeTouchRes
{
    Touched = 1,
    Angry = 2,
}
