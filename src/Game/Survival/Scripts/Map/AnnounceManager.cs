/*
 * Holds what is needed to open the updates announcement window. The nested Transitions resolves
 * that window's open signal once at construction, and Anounce fires it.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Survival.Windows;
using Zenject;

namespace Survival.Map
{
    public class AnnounceManager
    {
        /// <summary>
        /// Resolved once by injection, so the open signal comes from the windows controller at the
        /// time this object is created.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<UpdatesAnnounceManager> Announce;

            [Inject]
            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Announce = window.Window<UpdatesAnnounceManager>();
            }
        }
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly Statistics.StatisticsManager _statistics;
        private readonly MapSignals.ZoomIn _zoomIn;

        public AnnounceManager(IDataService dataService, Transitions transitions, Statistics.StatisticsManager statistics)
        {
            _dataService = dataService;
            _transitions = transitions;
            _statistics = statistics;
        }
        private bool _anounceOpened;
        
        public void Initialize()
        {
        }
        /// <summary>
        /// Opening the announcement goes through the window signal rather than showing a view
        /// directly.
        /// </summary>
        private void Anounce()
        {
            _transitions.Announce.Fire();
        }
    }
}
