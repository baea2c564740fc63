/*
 * Window with a uid and an active flag that calls back on updates.
 */
namespace InteractableInterface.Interfaces
{
    public interface IInteractableWindow
    {
        string WindowUid { get; }

        bool IsActive { get; }
        
        void Listen(System.Action onUpdate);

        void Unlisten();        
    }
}
