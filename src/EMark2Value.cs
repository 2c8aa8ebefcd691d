/// <summary>
/// Card kinds passed to GCardSys.GetMark2EffName(ushort, byte) to choose how parameters show.
/// Value not fixed by the code; VALUE is a kind that takes the divide-by-100 branch, as
/// UI005_Battle shows combo mark2 parameters.
/// </summary>
public enum EMark2Value
{
    VALUE = 0,
}
