/*
 * Runs the pop-up shown when the player lacks water or food for a trip. Open stores a callback
 * that closes the parent window and asks the view which station to point to. OK looks for the
 * UIStationComponent with that name in the scene; if found, it closes this pop-up, the parent and
 * the map panel, then fires OpenStation for it. Close only fires OnBack.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Components;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers
{
    public class NeedWaterFoodWindowManager : AbstractWindowManager, IOpen<NeedWaterFoodWindowManager.Model>, IPopUp
    {
        /// <summary>
        /// SwimToIslandWindowManager fills this with its own close as CloseParent and the shortage
        /// flags.
        /// </summary>
        public class Model
        {
            public Action CloseParent;
            public bool NeedWater;
            public bool NeedFood;
        }

        private readonly NeedWaterFoodWindow _view;
        private readonly OnBack _onBack;
        private readonly OpenStation _openStation;
        private readonly MapPanelManager _mapWindowInterfaceManager;
        private Action _closeParent;
        private string _stationName;

        public NeedWaterFoodWindowManager(NeedWaterFoodWindow view, OnBack onBack, OpenStation openStation, MapPanelManager mapWindowInterfaceManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _openStation = openStation;
            _mapWindowInterfaceManager = mapWindowInterfaceManager;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOk);
        }
        
        private void OnOk()
        {
            // Every call searches the scene again; if no station matches, only an error is logged
            // and the pop-up stays open.
            var stations = UnityEngine.Object.FindObjectsOfType<UIStationComponent>();
            foreach (var station in stations)
            {
                if (station.Station == _stationName)
                {
                    OnClose();
                    // Requires Open to have supplied CloseParent before OK is pressed.
                    _closeParent();
                    _mapWindowInterfaceManager.Close();
                    _openStation.Fire(station);
                    return;
                }
            }
            Debug.LogError("[NeedWaterWindowManager] Can't find station " + _stationName);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void Open(Model value)
        {
            _closeParent = value.CloseParent;
            if (value.NeedWater)
            {
                _stationName = _view.SetNeedWater();
            }
            // When both flags are set, food is handled second, so the food texts and station name
            // are the ones that remain.
            if (value.NeedFood)
            {
                _stationName = _view.SetNeedFood();
            }
        }
    }
}
