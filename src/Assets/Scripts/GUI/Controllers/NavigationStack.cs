/*
 * Keeps the stack of open window managers; the bottom entry is never popped. Pushing a pop-up only
 * stops the current top from listening, leaving it visible. Pushing a full window hides the top
 * first and shows the new one from the hide callback. Pause fires true when the stack reaches two
 * entries and false when popping brings it back to one.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;

namespace Acme.Gui.Controllers
{
    public class NavigationStack
    {
        private readonly Stack<IWindowManager> _stack = new Stack<IWindowManager>();
        private IWindowManager _top;
        private Action _onOpenWindow;
        private readonly Pause _onPause;

        public NavigationStack(Pause onPause)
        {
            _onPause = onPause;
        }

        public void Push(IWindowManager controller)
        {
            if (controller is IPopUp)
            {
                if (_top != null)
                    _top.Unlisten();
            }
            else if (_top != null)
            {
                if (controller is IRootWindow)
                {
                    // Pops until a root window is on top or only the bottom entry remains. Each
                    // Pop shows the new top, which is then hidden below.
                    while (_stack.Count > 1)
                    {
                        if (_top is IRootWindow)
                            break;
                        Pop();
                    }
                }
                _top.Hide(() =>
                {
                    if (_onOpenWindow != null){
                        _onOpenWindow();
                        _onOpenWindow = null;
                    }
                    controller.Show();
                });
            }

            // Captured before _top changes; true means the new window is shown now rather than
            // from a hide callback.
            var cachedIsTopNull = _top == null || controller is IPopUp;
            _stack.Push(controller);

            if (_stack.Count == 2)
                _onPause.Fire(true);
            
            _top = controller;

            if (!cachedIsTopNull) return;

            if (_onOpenWindow != null)
            {
                _onOpenWindow();
                _onOpenWindow = null;
            }
            controller.Show();
        }

        public void Push<T>(IWindowManager controller, T value)
        {
            var window = controller as IOpen<T>;
            if (window == null)
                throw new Exception("This window need to inhereited from IOpen<T> class for open");
            // The stored action runs just before Show, on whichever path shows the window.
            _onOpenWindow = () => window.Open(value);
            Push(controller);
        }

        public void Pop()
        {
            // The bottom entry is never removed.
            if (_stack.Count <= 1)
                return;

            IWindowManager toRemove;
            IWindowManager last;
            do
            {
                // Repeated entries collapse: with [A, B, B], the first pass removes B, finds B on
                // top again and removes it too, leaving A.
                toRemove = _stack.Peek();
                last = _stack.Pop();
                _top = _stack.Peek();
            } while (_stack.Count > 1 && toRemove == _top);

            // A popped pop-up never hid the window below it, so that window only resumes
            // listening; otherwise it is shown again.
            last.Hide(last is IPopUp ? new Action(_top.Listen) : _top.Show);
            if (_stack.Count == 1)
                _onPause.Fire(false);

        }

        public void PopFull()
        {
            do
            {
                Pop();
            } while (_stack.Count > 1);
        }

        public int OpenWindows()
        {
            return _stack.Count;
        }

        public void Unload()
        {
            _stack.Clear();
            if (_top == null) return;

            _top.Unlisten();
            _top = null;
        }
    }
}
