/*
 * Subscribes to the Pause signal on construction and closes the map window whenever pause ends
 * with a false value. LateDispose removes the listener so the handler does not outlive the
 * container.
 */
using Acme.Gui.Signals;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.MapWindowView;
using Zenject;

namespace Survival.GlobalMap
{
    public class MapCloser : ILateDisposable
    {
        private readonly MapWindowManager _mapWindowManager;
        private readonly MapPanelManager _mapPanelManager;
        private readonly Pause _pause;

        public MapCloser(MapWindowManager mapWindowManager, MapPanelManager mapPanelManager, Pause pause)
        {
            _mapWindowManager = mapWindowManager;
            _mapPanelManager = mapPanelManager;
            _pause = pause;
            
            _pause.Listen(OnPause);
        }

        private void OnPause(bool isPause)
        {
            // Pause starting leaves the window open.
            if (!isPause)
            {
                _mapWindowManager.OnClose();
            }
        }

        public void LateDispose()
        {
            _pause.Unlisten(OnPause);
        }
    }
}
