/*
 * Declares a state contract whose single Handle method receives the Context.
 */
namespace WelbeTec.DesignPattern
{
    public interface IState
    {
        void Handle(Context context);
    }
}
