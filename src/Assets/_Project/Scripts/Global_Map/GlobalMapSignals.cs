/*
 * Zenject signals for raft trips: StartSwim carries the start and finish anchors when a trip
 * begins, and EndSwim carries the reached anchor when it ends.
 */
using Zenject;

namespace Survival.GlobalMap
{
    public class GlobalMapSignals
    {
        public StartSwimSingal StartSwim;
        public EndSwimSignal EndSwim;

        public GlobalMapSignals(StartSwimSingal startSwim, EndSwimSignal endSwim)
        {
            StartSwim = startSwim;
            EndSwim = endSwim;
        }

        public class StartSwimSingal:Signal<int, int, StartSwimSingal>{}
        public class EndSwimSignal:Signal<int, EndSwimSignal>{}
    }
}
