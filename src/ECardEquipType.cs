/// <summary>
/// Support card numbers of one role, 1-based as GFunction.GetSupportCardEqPosFromIdx takes them
/// (GetSupportAddVal indexes supType[i - 1] over Support0..Support4).
/// </summary>
public enum ECardEquipType
{
    Support0 = 1,
    Support4 = 5,
}
