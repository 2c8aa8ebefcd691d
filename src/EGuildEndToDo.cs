/// <summary>
/// Indexes into the explore AVG end data (UI004_Explore.mEndToDoPra), in the order 10,6 sends
/// them; index 3 is the go-on flag UI012_AvgMode reads.
/// </summary>
public enum EGuildEndToDo
{
    DisId = 0,
    Status = 1,
    AvgId = 2,
    PraCount = 4,
}
