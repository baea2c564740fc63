/*
 * Row for a watch-video offer. Listen wires the show button to a callback and writes the cost.
 * Unlisten clears the callback and unwires the button. SwitchTimer and SetTime drive the step
 * counter and timer text, and Activate toggles the button image's object.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Cells_Controllers {
    public class UIVideoCell : MonoBehaviour {
        [SerializeField]
        private UISimpleButton _showButton;
        [SerializeField]
        private Text _step;
        [SerializeField]
        private Text _timer;
        [SerializeField]
        private Text _cost;
        [SerializeField]
        private Image _button;
        
        private Action _oncClick;

        public void Listen(Action click, int cost) {
            _oncClick = click;
            _showButton.Listen(Click);
            _cost.text = cost.ToString();
        }

        public void Unlisten() {
            _oncClick = null;
            _showButton.Unlisten();
        }

        private void Click() {
            if (_oncClick != null) {
                _oncClick();
            }
        }

        public void SwitchTimer(int step, int maxStep) {
            // The timer is visible only when step is below 1. For example, step 0 with maxStep 3
            // shows the timer and "0/3", while step 2 hides it and shows "2/3".
            _timer.gameObject.SetActive(step < 1);
            _step.text = step + "/" + maxStep;
        }

        public void SetTime(string time) {
            _timer.text = time;
        }

        public void Activate(bool activate) {
            _button.gameObject.SetActive(activate);
        }
    }
}
