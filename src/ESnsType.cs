/// <summary>
/// Account kind sent first in the 2,8 binding request. Values not fixed by the code; chosen from 1
/// so that 0 stays "none" (the 2,8 reply counts a kind above 0 as bound).
/// </summary>
public enum ESnsType
{
    E_FaceBook = 1,
}
