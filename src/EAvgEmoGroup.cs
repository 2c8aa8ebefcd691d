/// <summary>
/// Face animation ids (Face{id:D3}) used as default emotions. Value not fixed by the code; chosen
/// as the normal face, GConst.FACE_ANI_ID_NORMAL.
/// </summary>
public enum EAvgEmoGroup
{
    /// <summary>Emotion of the sitting idle when the idle has no mapped face.</summary>
    Group4_CocoSit = GConst.FACE_ANI_ID_NORMAL,
}
