/*
 * Passes marker signals to the on-screen marker view and exposes that view as a HUD element driven
 * by the step loop. The constructor subscribes to the create, remove and level-unload signals.
 * Unless sandbox mode is on, created and removed markers go straight to the view. LateStep
 * forwards each late step to the view's LateUpdate. On level unload all three subscriptions are
 * dropped, so later marker signals reach nothing.
 */
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Markers.Models;
using Markers.Signals;
using Save;
using Spreadsheets.Stepables;
using Survival;
using UnityEngine;

namespace Markers
{
    public class HudMarkerManager : IHud, ILateStepable, IPanel
    {
        #region Variables

        private UIHudMarkerView _view;
        private ListenMarker _listen;
        private UnlistenMarker _unlisten;
        private LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        private Survival.Views.Panels.UiPointer _uiPointer;
        private Zenject.DiContainer _container;

        private Vector2 _firstVector2;
        private Vector2 _secondVector2;
        private float _angle;
        
        private Transform _parent;

        #endregion

        public HudMarkerManager(UIHudMarkerView view, 
                                ListenMarker listen, 
                                UnlistenMarker unlisten, 
                                LoadLevelManager.Signals.UnloadLevel unloadLevel)
        {
            _view = view;
            _listen = listen;
            _unlisten = unlisten;
            _unloadLevel = unloadLevel;
            
            _listen.Listen(CreateMarker);
            _unlisten.Listen(RemoveMarker);
            _unloadLevel.Listen(UnLoad);
        }

        #region Create

        private void CreateMarker(Marker marker)
        {
            // In sandbox mode marker signals are ignored, so no panels are created or removed
            // while it is on.
            if (SaveGameManager.SandboxEnabled)
                return;
            _view.OnCreate(marker);
        }

        private void RemoveMarker(Marker marker)
        {
            if (SaveGameManager.SandboxEnabled)
                return;
            _view.OnRemove(marker);
        }

        /// <summary>
        /// The view matches uid against panels it created earlier and silently ignores an unknown
        /// uid.
        /// </summary>
        public void ChangeMarker(string uid, string newRomb)
        {
            _view.ChangeMarker(uid, newRomb);
        }

        public void ChangeMarkerColor(string uid, Color color)
        {
            _view.ChangeMarkerColor(uid, color);
        }

        #endregion

        #region IHud

        public string Uid
        {
            get { return "Markers"; }
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        /// <summary>
        /// Also unsubscribes itself, so after one unload this manager stops reacting to every
        /// marker signal it listened to.
        /// </summary>
        private void UnLoad()
        {
            _listen.Unlisten(CreateMarker);
            _unlisten.Unlisten(RemoveMarker);
            _unloadLevel.Unlisten(UnLoad);
        }

        /// <summary>
        /// Reports paused whenever the view object is inactive in the scene hierarchy, including
        /// when one of its parents is inactive.
        /// </summary>
        public bool IsPaused
        {
            get { return !_view.gameObject.activeInHierarchy; }
        }

        #endregion

        public void LateStep()
        {
            _view.LateUpdate();
        }
    }
}
