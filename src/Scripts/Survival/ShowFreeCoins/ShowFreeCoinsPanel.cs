/*
 * View for the free-coins offer. It forwards a click callback to its button and writes the amount
 * as '+N', so 50 becomes '+50'. It calls SetActive only when the requested state differs from
 * activeInHierarchy.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.ShowFreeCoins
{
    public class ShowFreeCoinsPanel : AbstractPanel
    {
        [SerializeField] private Text _count;
        [SerializeField] private UISimpleButton _button;

        public void Listen(Action onButton)
        {
            _button.Listen(onButton);
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }

        public void Set(int moneyValue)
        {
            _count.text = string.Format("+{0}", moneyValue);
        }

        public void Show(bool cond)
        {
            if (gameObject.activeInHierarchy != cond)
            {
                gameObject.SetActive(cond);
            }
        }
    }
}
