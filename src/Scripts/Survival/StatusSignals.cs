/*
 * Holds the ShowStatus and HideStatus signals, received through the constructor, as readonly
 * fields for callers to fire or listen to.
 */
using Zenject;

namespace Survival.Signals
{
    public class StatusSignals
    {
        public readonly ShowStatus Show;
        public readonly HideStatus Hide;

        public StatusSignals(ShowStatus show, HideStatus hide)
        {
            Show = show;
            Hide = hide;
        }
    }
}
