/// <summary>
/// Unity layers.
/// </summary>
public enum E_LAYER
{
    /// <summary>Layer 9, the layer Com_MainCam treats as event objects.</summary>
    COLLIDER_ACT = 9,
}
