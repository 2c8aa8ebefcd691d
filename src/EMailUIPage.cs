/// <summary>
/// UI019_MailBox states (OpUI's argument).
/// </summary>
public enum EMailUIPage
{
    /// <summary>State 1, the notice list, as NetMsg_012_001 opens it.</summary>
    MailBox = 1,
}
