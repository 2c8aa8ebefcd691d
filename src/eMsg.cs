/// <summary>
/// Kind2 values of UI001_Menu's requests, byte constants like eMsgSrc.
/// </summary>
public static class eMsg
{
    /// <summary>12,1: the notice list, answered by NetMsg_012_001 (which opens the mailbox).</summary>
    public const byte Gb_CheckPackge = 1;
    /// <summary>2,6: invite data, answered by NetMsg_002_006 (which opens the settings).</summary>
    public const byte Us_GetLoginToken = 6;
    /// <summary>18,4: the new-evolution rate, answered by NetMsg_018_004.</summary>
    public const byte Tsk_CheckTask4 = 4;
    /// <summary>16,21: the duel opponent list, answered by NetMsg_016_021.</summary>
    public const byte Du_GetEnemyInfoList = 21;
}
