/*
 * Reward window that shows the dublon counter and wires the take and double buttons in Listen. It
 * lets the caller fill reward cells by index and hide the double button.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIRewardView : AbstractWindowPrefab
    {
        [SerializeField]
        private UIDublonView _dublon;
        [SerializeField]
        private Image _box;
        [SerializeField]
        private UISimpleButton _take;
        [SerializeField]
        private UISimpleButton _double;
        [SerializeField]
        private UIIslandRewardCell[] _rewards;

        private void Start()
        {
            // Places the box below the centre by half the camera's pixel height plus 85, which
            // gives y = -625 for a camera 1080 pixels high.
            _box.transform.localPosition = new Vector3(0f, -Camera.main.pixelHeight / 2f - 85f, 0f);
        }

        public void Listen(Action onTake, Action onDouble)
        {
            _dublon.Show();

            _take.Listen(onTake);
            _double.Listen(onDouble);
        }

        public override void Unlisten()
        {
            _take.Unlisten();
            _double.Unlisten();
        }

        public void SetDoubleButtonActive(bool active)
        {
            _double.gameObject.SetActive(active);
        }

        public void SetDublon(int count)
        {
            _dublon.SetDublon(count);
        }

        public void SetReward(int index, string icon, string amount)
        {
            // index must fall within the _rewards array set in the inspector, or an
            // IndexOutOfRangeException is thrown.
            _rewards[index].Set(icon, amount);
        }
    }
}
