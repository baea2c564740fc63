/*
 * Window with three action buttons, two info buttons, a close button, price texts and an end-time
 * counter; bought buttons are swapped for their purchased placeholders.
 */
using System;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.NewYear
{
    public class NewYearWindowView : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton[] _buttons;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private GameObject[] _purchasedButtons;
        [SerializeField] private UISimpleButton[] _infoButtons;
        [SerializeField] private Text _textCostButton2;
        [SerializeField] private Text _textCostButton3;
        [SerializeField] private Text _textCounterEndAction;

        /// <summary>
        /// The info buttons report sections 1 and 2, matching the 1-based numbering of
        /// NewYearInfoWindowView.SetInfo.
        /// </summary>
        public void Listen(Action onFirst, Action onSecond, Action onThird, Action onClose, Action<int> onInfo)
        {
            _buttons[0].Listen(onFirst);
            _buttons[1].Listen(onSecond);
            _buttons[2].Listen(onThird);
            _infoButtons[0].Listen(onInfo, 1);
            _infoButtons[1].Listen(onInfo, 2);
            _closeButton.Listen(onClose);
        }

        public override void Unlisten()
        {
            for (var i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].Unlisten();
            }
            for (var i = 0; i < _infoButtons.Length; i++)
            {
                _infoButtons[i].Unlisten();
            }
        }

        /// <summary>
        /// _purchasedButtons and _buttons share indexes. If there is no placeholder at the index,
        /// the button stays visible; otherwise the placeholder is shown and the button hidden.
        /// </summary>
        public void SetButtonPurchased(int index)
        {
            if (_purchasedButtons[index] == null)
            {
                return;
            }
            _purchasedButtons[index].SetActive(true);
            _buttons[index].gameObject.SetActive(false);
        }

        public void SetCostButtons(int costButton2, int costButton3)
        {
            _textCostButton2.text = costButton2.ToString();
            _textCostButton3.text = costButton3.ToString();
        }

        public void SetEndCounter(string counter)
        {
            _textCounterEndAction.text = counter;
        }
    }
}
