/*
 * Opens something with a typed argument T.
 */
namespace Acme.Gui.Interfaces
{
    public interface IOpen<T>
    {
        void Open(T value);
    }
}
