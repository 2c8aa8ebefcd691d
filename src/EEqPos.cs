/// <summary>
/// Equipment positions sent in 5,1/5,2: the support cards follow the 19 equipment slots at 20.
/// </summary>
public enum EEqPos
{
    CARD_SUPPORT1 = 20,
}
