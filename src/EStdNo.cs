/// <summary>
/// Item numbers of 14,14 gem purchases.
/// </summary>
public enum EStdNo
{
    /// <summary>Item 14: NetMsg_014_014 reads the new names and birthday for it.</summary>
    ChangeFamilyName = 14,
}
