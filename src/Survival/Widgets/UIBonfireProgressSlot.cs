/*
 * Drives one bonfire slot's widgets: four buttons forward clicks to the caller's callbacks, and a
 * state code picks which buttons and whether the timer are visible. The slot also shows the item,
 * costs, timer and a hint. The first-buy flag and the stored state together decide which buy
 * button appears, so SetCostBuy reapplies the current state for the change to show at once.
 */
using System;
using Acme.Utils;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    // SetState: 0 locked, 1 free, 2 cooking, 3 ready to take.
    public class UIBonfireProgressSlot : MonoBehaviour
    {
        [SerializeField] private UISimpleButton _buy;
        [SerializeField] private UISimpleButton _firstBuy;
        [SerializeField] private UISimpleButton _speedUp;
        [SerializeField] private UISimpleButton _take;
        [SerializeField] private Text _buyCost;
        [SerializeField] private Text _speedUpCost;
        [SerializeField] private Text _timer;
        [SerializeField] private Text _takeText;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _count;
        [SerializeField] private GameObject _dublonIcon;
        [SerializeField] private GameObject _blink;
        [SerializeField] private Text _hint;
        [SerializeField] private Image _hintIcon;

        /// <summary>
        /// Last state passed to SetState; starts at 0.
        /// </summary>
        private int _state;
        private bool _buyFirst;

        public void Listen(Action onBuy, Action onTake, Action onSpeedUp, Action onFirstBuy)
        {
            _buy.Listen(onBuy);
            _take.Listen(onTake);
            _speedUp.Listen(onSpeedUp);
            _firstBuy.Listen(onFirstBuy);
        }

        public void Unlisten()
        {
            _buy.Unlisten();
            _take.Unlisten();
            _speedUp.Unlisten();
            _firstBuy.Unlisten();
        }

        public void SetState(int state)
        {
            _state = state;
            // State 1, and any value other than 0, 2 or 3, hides every button and the timer.
            _buy.gameObject.SetActive(state == 0 && !_buyFirst);
            _firstBuy.gameObject.SetActive(state == 0 && _buyFirst);
            _speedUp.gameObject.SetActive(state == 2);
            _timer.gameObject.SetActive(state == 2);
            _take.gameObject.SetActive(state == 3);
        }

        public void SetCostBuy(int cost, bool firstBuy)
        {
            // A free first buy swaps in the first-buy button: firstBuy true with cost 0 shows it,
            // while the same call with cost 5 keeps the regular buy button.
            _buyFirst = firstBuy && cost <= 0;
            _buyCost.text = cost.ToString();
            SetState(_state);
        }

        public void SetCostSpeedup(int cost)
        {
            _speedUpCost.text = cost.ToString();
        }

        public void SetDublonIcon(bool show)
        {
            _dublonIcon.SetActive(show);
        }

        public void SetItem(Item item, string buttonText, int count)
        {
            // Re-enables the icon that ResetItem disables.
            _icon.enabled = true;
            _icon.SetSprite(item.Icon);
            _count.text = count.ToString();
            _takeText.text = buttonText;
        }

        public void ResetItem()
        {
            // Clears the icon and count but leaves the take-button text as it was.
            _icon.enabled = false;
            _count.text = string.Empty;
        }

        public void SetTimer(int seconds)
        {
            _timer.text = seconds.GetHMSFromSecons();
        }

        public void SetBlink(bool blink)
        {
            _blink.SetActive(blink);
        }

        public void ShowHint(string text, string icon)
        {
            _hint.text = text;
            _hintIcon.SetSprite(icon);
            // Nothing in this class hides the hint again.
            _hint.gameObject.SetActive(true);
        }
    }
}
