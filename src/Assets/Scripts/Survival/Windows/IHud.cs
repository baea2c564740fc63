/*
 * Marks a panel as a HUD element, adding nothing to IPanel.
 */
using Acme.Gui.Interfaces;

namespace Survival
{
    public interface IHud : IPanel
    {
    }
}
