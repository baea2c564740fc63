/*
 * The HUD quest panel: a button, a quest icon, a "value/need" counter, and new and done marks.
 */
using System;
using Acme.Gui.Abstractions;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Quests.UI
{
    public class UINewHudQuestPanel : AbstractPanel
    {
        [SerializeField] private UISimpleButton _button;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _counter;
        [SerializeField] private GameObject _new;
        [SerializeField] private GameObject _done;

        public void Listen(Action onClick) => _button.Listen(onClick);

        /// <summary>
        /// The button's listener is cleared before the base panel's listeners.
        /// </summary>
        public override void Unlisten()
        {
            _button.Unlisten();
            base.Unlisten();
        }

        /// <summary>
        /// Show(false) deactivates the whole panel object, not just its content.
        /// </summary>
        public void Show(bool on) => gameObject.SetActive(on);

        /// <summary>
        /// The new and done marks are kept exclusive: each method turns one on and the other off.
        /// </summary>
        public void NewQuest()
        {
            _new.SetActive(true);
            _done.SetActive(false);
        }

        public void DoneQuest()
        {
            _new.SetActive(false);
            _done.SetActive(true);
        }

        public void SetCounter(int value, int need)
        {
            // Gives text such as "3/5".
            _counter.text = value + "/" + need;
            // The done mark appears only when need is positive and reached: 5/5 or 6/5 shows it,
            // while 0/0 and 4/5 hide it. Unlike NewQuest, this never touches the new mark.
            _done.SetActive(need > 0 && value >= need);
        }

        public void SetQuestIcon(string icon) => _icon.SetSprite(icon);
    }
}
