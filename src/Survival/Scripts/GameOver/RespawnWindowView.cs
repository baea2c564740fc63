/*
 * The respawn window: a row of cost buttons, the matching option panels, a bank button and the
 * player's currency count. Show and Hide are timed with DOTween delayed calls. Listen gives each
 * button its index, so a single callback can tell the options apart. The blocking and disabling
 * helpers choose buttons by cost type.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Widgets.UI.Button;

using UnityEngine;
using UnityEngine.UI;

#region

#endregion

namespace Survival.GameOver
{
    public class RespawnWindowView : AbstractWindowPrefab
    {
        #region Fields

        #region Inspector

        [SerializeField]
        private Text _dublonPlayer;

        [SerializeField]
        private ButtonWithCost[] _respawnButtons;

        [SerializeField]
        private RespawnPanelView[] _respawnPanels;

        [SerializeField]
        private UISimpleButton _bank;

        [SerializeField]
        private UIDublonView _dublonView;

        #endregion

        #endregion

        #region Methods

        public void SetPlayerDublon(int count)
        {
            _dublonPlayer.text = count.ToString();
        }

        public override void Show(Action listen)
        {
            // The listen callback runs 0.5 s after Show, and the currency view appears 0.1 s after
            // that. Nothing here activates the window itself.
            DOVirtual.DelayedCall(0.5f, listen.Invoke);
            DOVirtual.DelayedCall(0.6f, _dublonView.Show);
        }

        public override void Hide(Action onComplete)
        {
            // After 0.9 s, the window is deactivated and onComplete runs.
            DOVirtual.DelayedCall(0.9f,
                () =>
                {
                    gameObject.SetActive(false);
                    onComplete();
                });
        }

        #region Buttons

        public void Listen(Action<int> onButtons, Action onBank)
        {
            for (int i = 0; i < _respawnButtons.Length; i++)
            {
                // Button i reports i, so the callback's argument indexes _respawnButtons and,
                // through SetPanel, _respawnPanels.
                _respawnButtons[i].Listen(onButtons, i);
            }
            _bank.Listen(onBank);
        }
    #endregion

        public void SwapPanelsPosition(int index, int index2)
        {
            // Only the x coordinates are swapped; each panel keeps its own y and z.
            float xBuf = _respawnPanels[index].transform.localPosition.x;
            _respawnPanels[index].transform.localPosition = new Vector3(
                _respawnPanels[index2].transform.localPosition.x,
                _respawnPanels[index].transform.localPosition.y,
                _respawnPanels[index].transform.localPosition.z);
            _respawnPanels[index2].transform.localPosition = new Vector3(xBuf,
                _respawnPanels[index2].transform.localPosition.y,
                _respawnPanels[index2].transform.localPosition.z);
        }
        public void SetPanel(int index, int food, int water,
                            string hp, string clearInventory, string clearChest)
        {
            _respawnPanels[index].Set(food, water, hp, clearInventory, clearChest);
        }
        public override void Unlisten()
        {
            foreach (ButtonWithCost button in _respawnButtons)
            {
                button.Unlisten();
            }
            _bank.Unlisten();
        }

        public void BlockedButton(ButtonWithCost.CostType type)
        {
            foreach (ButtonWithCost button in _respawnButtons)
            {
                if (button.GetType() == type)
                {
                    BlockedButton(button);
                }
            }
        }

        private void BlockedButton(ButtonWithCost button)
        {
            // Any running tween on the button is completed before the new shake starts. The shake
            // lasts 0.5 s, with strength 5, vibrato 10 and randomness 90, and fades out.
            button.transform.DOKill(true);
            button.transform.DOShakePosition(0.5f, 5f, 10, 90f, false, true);
        }

        public void SetButton(int index, int cost)
        {
            _respawnButtons[index].SetType(cost);
        }

        public void DisableButton(ButtonWithCost.CostType type)
        {
            foreach (ButtonWithCost button in _respawnButtons)
            {
                if (button.GetType() == type)
                {
                    // Only the component is disabled; the button's GameObject stays visible.
                    button.enabled = false;
                }
            }
        }
        #endregion
    }
}
