/*
 * Controls the composite map window, which hosts two panels found by Uid: "MapPanel" and "Health".
 * Listen asks the view to parent them, and Show starts the map panel before raising the Map screen
 * state and showing the window. Hide clears the static PulseUid before the base hide.
 */
using Acme.Gui;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Signals;
using Survival.Windows;
using System.Collections.Generic;
using System.Linq;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapComplexManager : AbstractWindowManager
    {
        public static string PulseUid;
        private readonly MapComplexView _view;
        private readonly ScreenStateChange _screenStateChange;
        private readonly IPanel _mapPanel;
        private readonly IPanel _health;

        public MapComplexManager(MapComplexView view, ScreenStateChange screenStateChange, List<IPanel> panels) : base(view)
        {
            _view = view;

            _screenStateChange = screenStateChange;

            // First throws InvalidOperationException if either panel Uid is missing from the
            // injected list.
            _mapPanel = panels.First(x => x.Uid == "MapPanel");
            _health = panels.First(x => x.Uid == "Health");
        }


        public override void Listen()
        {
            _view.Attach(_health, _mapPanel);
        }

        /// <summary>
        /// The cast assumes the "MapPanel" panel is a MapPanelManager, whose Uid returns exactly
        /// that string.
        /// </summary>
        public override void Show()
        {
            ((MapPanelManager) _mapPanel).Show();
            _screenStateChange.Fire(ScreenState.Map);
            base.Show();
        }

        public override void Hide(System.Action onComplete)
        {
            PulseUid = string.Empty;
            base.Hide(onComplete);
        }
    }
}
