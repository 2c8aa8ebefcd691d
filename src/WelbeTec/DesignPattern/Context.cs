namespace WelbeTec.DesignPattern
{
    /// <summary>
    /// The object a state machine's states act on; IState.Handle receives it.
    /// </summary>
    public class Context
    {
    }
}
