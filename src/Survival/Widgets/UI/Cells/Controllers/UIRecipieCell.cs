/*
 * Fills a recipe button with the first result's icon and amount, and shows the button at half
 * alpha when the recipe can't be made.
 */
using InteractableInterface.StandartView;
using Other.UISupport;
using Survival.Models;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Cells_Controllers
{
    [RequireComponent(typeof(InteractableComponent))]
    public class UIRecipieCell : UISimpleButton
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _amount;
        [SerializeField] private CanvasGroup _alpha;

        public InteractableComponent InteractableComponent
        {
            // Looks the component up on every access; RequireComponent keeps one on the object.
            get { return GetComponent<InteractableComponent>(); }
        }

        // A recipe that the backpack can't make yet shows faded.
        public void Set(StationRecipe recipe, bool canCreate)
        {
            // Only the first entry of Result is displayed, so Set needs at least one result.
            var result = recipe.Result[0];
            _icon.SetSprite(result.Item.Icon);
            // An amount of 1 or less leaves the label blank, while an amount of 3 shows "3".
            _amount.text = result.Amount > 1 ? result.Amount.ToString() : string.Empty;
            CanCreate(canCreate);
        }

        public void CanCreate(bool canCreate)
        {
            _alpha.alpha = canCreate ? 1f : 0.5f;
        }
    }
}
