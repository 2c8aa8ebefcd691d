/// <summary>
/// Player stats in TRoleData order, from 1 (GConst.STPOWER_PIC_NAME, GMissionMgr's 1..6);
/// AllPower (0) is the sum of Liter to Looks.
/// </summary>
public enum EStPowerType
{
    AllPower = 0,
    Liter,
    Tech,
    Art,
    Physic,
    Other,
    Looks,
    Ethics,
}
