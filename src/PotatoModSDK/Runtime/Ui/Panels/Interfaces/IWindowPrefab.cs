/*
 * Shows with a listen callback, hides with a completion callback, and unlistens.
 */
using System;

namespace Acme.Gui.Interfaces
{
    public interface IWindowPrefab
    {
        void Show(Action listen);
        void Hide(Action onComplete);
		void Unlisten();
    }
}
