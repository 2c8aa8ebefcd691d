/// <summary>
/// Settings holder of the bag screen; UI003_Bag.7 names it through a using alias.
/// </summary>
public static class UI003_BagST
{
}
