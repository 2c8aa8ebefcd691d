/// <summary>
/// Settings holder of the bag screen; UI003_Bag.UpdateAndEvolution names it through a using alias.
/// </summary>
public static class UI003_BagST
{
}
