/*
 * Parameterless Zenject signal fired when the current language is assigned.
 */
using Zenject;

namespace Acme.Localization.Signals
{
    public class LocalizationSignal
    {
        public class OnLanguageChanged : Signal<OnLanguageChanged>
        {}
    }
}
