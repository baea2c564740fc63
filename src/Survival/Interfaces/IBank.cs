/*
 * Declares a bank panel type that adds nothing beyond IPanel.
 */
using Acme.Gui.Interfaces;

namespace Survival.Interfaces
{
    public interface IBank : IPanel
    {
    }
}
