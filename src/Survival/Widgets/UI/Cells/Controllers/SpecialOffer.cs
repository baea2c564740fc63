/*
 * Shows or hides the offer badge and turns on at most one of its two labels, chosen by offer type;
 * None leaves both labels off.
 */
using UnityEngine;

namespace Survival.Widgets.UI.Cells_Controllers
{
    public class SpecialOffer : MonoBehaviour
    {
        public enum OfferType
        {
            None,
            BestSeller,
            BestCost
        }

        [SerializeField] private GameObject _bestSeller;
        [SerializeField] private GameObject _bestCost;

        public void Show(bool show, OfferType type)
        {
            gameObject.SetActive(show);
            _bestSeller.SetActive(type == OfferType.BestSeller);
            _bestCost.SetActive(type == OfferType.BestCost);
        }
    }
}
