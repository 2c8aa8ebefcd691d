/// <summary>
/// Gem shop kind2 values (kind1 MSG.ID.NT_CardShop).
/// </summary>
public static class CardShop
{
    public enum ID : byte
    {
        /// <summary>14,14 buy with gems (u16 item, u32 price), answered by NetMsg_014_014.</summary>
        BuyItem = 14,
        /// <summary>14,21 asks the purchase bonus list again, answered by NetMsg_014_021.</summary>
        PkKindItem = 21,
    }
}
