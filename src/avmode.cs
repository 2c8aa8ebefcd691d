/// <summary>
/// Date and chat kind2 values (kind1 MSG.ID.NT_avmode), the waits UI012_AvgMode.AvgSelect starts
/// after sending 11,3.
/// </summary>
public static class avmode
{
    public enum ID : byte
    {
        /// <summary>Date option picked: AvgSelect waits 11,4.</summary>
        rcvconfirmplay = 4,
        /// <summary>Chat option picked: AvgSelect waits 11,6.</summary>
        rcvsubchat = 6,
    }
}
