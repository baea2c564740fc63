/*
 * Manages a fixed array of HUD quest buttons, each matched by the uid it currently shows. Add
 * takes the first inactive button, shows and highlights it, and does nothing when all buttons are
 * active. Show, Remove, Highlight and Shade act on the first button with the given uid. Listen
 * makes each click report that button's uid, and onActive runs whenever the panel is enabled.
 */
using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views
{
    public class UIHudQuestPanel : AbstractPanel
    {
        [SerializeField] private UIQuestButton[] _buttons;
        private Action _onActive;

        public void Add(string uid, Sprite icon)
        {
            try
            {
                // An InvalidOperationException from the lookup or the button calls is logged and
                // swallowed.
                UIQuestButton button = _buttons.FirstOrDefault(x => x.gameObject.activeInHierarchy == false);

                if (button == null)
                {
                    return;
                }
                
                button.Show(uid, icon);
                button.Highlight();
            }
            catch (InvalidOperationException ex)
            {
                Debug.LogError($"InvalidOperationException {ex.Message}");
            }
        }
        
        public void Show(string uid, Sprite icon)
        {
            UIQuestButton button = _buttons.FirstOrDefault(x => x.Uid == uid);

            if (button != null)
            {
                button.Show(uid, icon);
            }
        }

        public void Remove(string uid)
        {
            UIQuestButton button = _buttons.FirstOrDefault(x => x.Uid == uid);

            if (button != null)
            {
                button.Hide();
            }
        }
        
        public void Highlight(string uid)
        {
            UIQuestButton button = _buttons.FirstOrDefault(x => x != null && x.Uid == uid);

            if (button != null)
            {
                button.Highlight();
            }
        }

        public void Shade(string uid)
        {
            UIQuestButton button = _buttons.FirstOrDefault(x => x.Uid == uid);

            if (button != null)
            {
                button.Shade();
            }
        }

        public void Listen(Action<string> onClick, Action onActive)
        {
            _onActive = onActive;
            
            for (var index = 0; index < _buttons.Length; index++)
            {
                // Copied into a local so each lambda reads its own button's Uid at click time, not
                // when Listen ran.
                UIQuestButton button = _buttons[index];
                _buttons[index].Listen(() => { onClick.Invoke(button.Uid); });
            }
        }

        public override void Unlisten()
        {
            foreach (UIQuestButton button in _buttons)
            {
                // Unity's bool check skips destroyed or unassigned entries.
                if (button)
                {
                    button.Unlisten();
                }
            }
        }

        private void OnEnable()
        {
            // If the panel is enabled before Listen, _onActive is null and nothing runs.
            _onActive?.Invoke();
        }
    }
}
