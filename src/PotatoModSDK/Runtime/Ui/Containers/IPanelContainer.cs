/*
 * Window prefab that can also attach and detach IPanel instances.
 */
using UnityEngine;

namespace Acme.Gui.Interfaces
{
    public interface IPanelContainer : IWindowPrefab
    {
        void Attach(IPanel panel);
        void Detach(IPanel panel);
    }

}
