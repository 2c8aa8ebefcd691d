/// <summary>
/// Kind2 values under ECmd.StoreKit.
/// </summary>
public enum EStoreKit
{
    /// <summary>14,21: purchase bonus list, answered by NetMsg_014_021.</summary>
    ProductList = 21,
}
