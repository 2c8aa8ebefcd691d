/// <summary>
/// Indexes into GData.mGemPriceAy. The callers use 0 (evolution without breaking) and 3 to 7 for
/// 14,14 items 18 to 22 (index = item - 15, so 1 and 2 go with items 16/17). Value not fixed by the
/// code; ChangeName takes the next free index.
/// </summary>
public enum EGemPrice
{
    ChangeName = 8,
}
