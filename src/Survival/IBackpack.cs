/*
 * Declares a backpack panel type that adds nothing beyond IPanel.
 */
using Acme.Gui.Interfaces;

namespace Survival
{
    public interface IBackpack : IPanel
    {
    }
}
