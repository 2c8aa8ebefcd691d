/// <summary>
/// Kind1 values of UI017_FriendsInvite's requests.
/// </summary>
public enum MSG_TYPE
{
    /// <summary>15,x: friends.</summary>
    MSG_TYPE_FRD = 15,
}
