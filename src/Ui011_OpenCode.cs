/// <summary>
/// Kinds UI011_Energy.OpUI(byte) opens with, passed straight to it, so they are byte constants.
/// </summary>
public static class Ui011_OpenCode
{
    /// <summary>Kind 1, action energy.</summary>
    public const byte ByAct = 1;
}
