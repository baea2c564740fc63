/*
 * Lets code trigger the button's click as if it were pressed, passing null as the pointer event
 * data.
 */
using Survival.Widgets.UI.Button.Interfaces;

namespace Survival.Widgets.UI.Button
{
    public class UIWorldButton : UISimpleButton, IWorldButton
    {
        public void OnClick()
        {
            OnPointerClick(null);
        }
    }
}
