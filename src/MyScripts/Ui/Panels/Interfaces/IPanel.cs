/*
 * Panel with a uid that attaches to a parent Transform and switches listening on or off.
 */
using UnityEngine;

namespace Acme.Gui.Interfaces
{
    public interface IPanel
    {
        string Uid { get; }

        void Attach(Transform parent);
        void Detach();

        void Listen();
        void Unlisten();
    }
}
