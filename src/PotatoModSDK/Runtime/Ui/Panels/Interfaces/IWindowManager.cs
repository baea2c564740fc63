/*
 * Window control: listen, show, and hide with a completion callback.
 */
using System;

namespace Acme.Gui.Interfaces
{
    public interface IWindowManager
    {
        void Listen();
        void Unlisten();

        void Show();
        void Hide(Action onComplete);
    }

}
