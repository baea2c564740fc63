/*
 * Interactive component with a settable uid and path, selection state, and a press callback taking
 * two strings, registered through Listen.
 */
namespace InteractableInterface.Interfaces
{
    public interface IInteractableComponent
    {
        string ComponentUid { get; }

        string Path { get; set; }

        bool IsCustomizedSelect { get; }

        bool IsSelected { get; set; }

        void Listen(System.Action<string, string> onPress);

        void Unlisten();

        void Select();

        void Deselect();

        void SetComponentUid(string uid);
    }
}
