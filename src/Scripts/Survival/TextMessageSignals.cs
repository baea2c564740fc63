/*
 * Holds the ShowMessage, HideMessage and TimeHideMessage signals, received through the
 * constructor, as readonly fields. Callers fire or listen to them through one injected object.
 */
using Zenject;

namespace Survival.Signals
{
    public class TextMessageSignals
    {
        public readonly ShowMessage Show;
        public readonly HideMessage Hide;
        public readonly TimeHideMessage TimeHide;

        public TextMessageSignals(ShowMessage show, HideMessage hide, TimeHideMessage timeHide)
        {
            Show = show;
            Hide = hide;
            TimeHide = timeHide;
        }
    }
}
