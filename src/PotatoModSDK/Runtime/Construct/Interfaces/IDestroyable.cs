/*
 * Single OnDestroyed callback for handling destruction.
 */
namespace Construct.Intereface
{
    public interface IDestroyable
    {
        void OnDestroyed();
    }
}
