/// <summary>
/// Facing directions of Com_AvgActorController.RotateTo. Values not fixed by the code; chosen in
/// the order RotateTo lists them, turning from the back round to the back left.
/// </summary>
public enum E_LOOK_DIR
{
    Back,
    Back_R,
    R,
    Upper_R,
    Front,
    Upper_L,
    L,
    Back_L,
}
