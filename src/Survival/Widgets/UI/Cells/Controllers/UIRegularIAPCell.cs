/*
 * Store row for one Goods entry. Set fills the icon, name, cost, sale and count texts, and the
 * count string passes through Utils01.Helpers.SetSpaces before display. Listen keeps a select
 * callback with its Goods and wires the buy button to Click, which hands that Goods back. Unlisten
 * clears both and unwires the button. SetSpecial forwards to the SpecialOffer badge.
 */
using System;
using Acme.Market;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Utils01;

namespace Survival.Widgets.UI.Cells_Controllers {
    public class UIRegularIAPCell : MonoBehaviour {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private UISimpleButton _buyButton;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _count;
        [SerializeField]
        private Text _cost;
        [SerializeField]
        private Text _sale;
        [SerializeField]
        private SpecialOffer _specialOffer;

        /// <summary>
        /// Null until Listen and after Unlisten; Click does nothing while it is null.
        /// </summary>
        private Action<Goods> oncClick;
        private Goods _good;

        public void Set(string header, string icon, string dublonCount, string cost, string sale) {
            UISupport.SetSprite(_icon, icon);
            _name.text = header;
            _cost.text = cost;
            _sale.text = sale;
            _count.text = Utils01.Helpers.SetSpaces(dublonCount);
        }

        public void Listen(Action<Goods> onSelect, Goods good) {
            oncClick = onSelect;
            _good = good;
            _buyButton.Listen(Click);
        }

        public void Unlisten() {
            oncClick = null;
            _good = null;
            _buyButton.Unlisten();
        }

        public void Click() {
            if (oncClick != null) {
                oncClick(_good);
            }
        }

        public void SetSpecial(bool cond, SpecialOffer.OfferType type = SpecialOffer.OfferType.None) {
            _specialOffer.Show(cond, type);
        }
    }
}
