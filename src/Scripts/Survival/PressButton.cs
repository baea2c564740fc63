/*
 * Zenject signal that passes one HudControlsManager.TypeButtons value to its listeners.
 */
using Survival.Windows.Panels;
using Zenject;

namespace Survival.Signals
{
    public class PressButton : Signal<HudControlsManager.TypeButtons, PressButton>
    {
    }
}
