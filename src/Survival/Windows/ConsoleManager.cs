/*
 * Shows a "gained item" line in the console view whenever the add-item message signal fires,
 * taking the icon, localized name and background from the item database. Signal handlers are
 * registered in the constructor and removed only when the level unloads, so the empty Listen and
 * Unlisten leave them untouched. While the view is inactive in the hierarchy, each message is
 * stored as a closure, and Step replays the stored messages in arrival order and then clears the
 * queue; IsPaused reports that same inactive state. The label is read again from localization on
 * every language change.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Controllers;
using Survival.Interfaces;
using Survival.Views;
using UnityEngine;
using Object = UnityEngine.Object;
using Acme.Localization.Controllers;
using Things.Models;

namespace Survival.Windows
{
    public class ConsoleManager :  IHud, Spreadsheets.Stepables.IStepable, Acme.Gui.Interfaces.IPanel
    {
        private readonly UIConsoleView _view;
        private readonly List<System.Action> _shows = new List<System.Action>();
        private readonly Items _db;
        private readonly LocalizationManager _localization;
        private readonly Survival.Signals.AddMessage _addMessage;
        private readonly Survival.Signals.AddItemMessage _addItemMessage;
        private readonly Acme.Localization.Signals.LocalizationSignal.OnLanguageChanged _languageChanged;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;

        public ConsoleManager(UIConsoleView view,
                              Items db,
                              LocalizationManager localization,
                              Survival.Signals.AddItemMessage addItemMessage,
                              LoadLevelManager.Signals.UnloadLevel unloadLevel,
                              Acme.Localization.Signals.LocalizationSignal.OnLanguageChanged languageChanged)
        {
            _view = view;
            _db = db;
            _localization = localization;
            _addItemMessage = addItemMessage;
            _languageChanged = languageChanged;
            _unloadLevel = unloadLevel;

            _unloadLevel.Listen(OnUnloadLevel);
            _addItemMessage.Listen(Show);
            _languageChanged.Listen(SetLable);
            // Called once here so the label is set before any language change arrives.
            SetLable();
        }

        public string Uid { get { return "Console"; } }

        private void SetLable()
        {
            _view.SetLable(_localization.Get("Console", "GainedItemFormat"));
        }

        private void Show(Things.Models.ThingType item, int count)
        {
            if(_view == null)
                return;

            // A message arriving while the view is hidden is captured with its item and count so
            // Step can show it later.
            if(!_view.gameObject.activeInHierarchy)
            {
                _shows.Add(() => ShowNow(item, count));
                return;
            }

            ShowNow(item, count);
        }

        private void ShowNow(ThingType thing, int count)
        {
            Things.Models.Item item = _db.Get(thing);

            // A thing missing from the database is dropped without a message.
            if(item == null || _view == null)
                return;

            _view.Show(item.Icon,
                       _localization.Get(item.Uid.Uid, "Name"),
                       count,
                       item.BackgroundIcon);
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        private void OnUnloadLevel()
        {
            // Each Unlisten passes the same handler that the constructor registered.
            _unloadLevel.Unlisten(OnUnloadLevel);
            _addItemMessage.Unlisten(Show);
            _languageChanged.Unlisten(SetLable);
        }

        public bool IsPaused { get { return !_view.gameObject.activeInHierarchy; } }

        public void Step()
        {
            // For example, two pickups while the view is hidden are both shown on the next Step,
            // in order, and then the queue is emptied.
            if(_shows != null && _shows.Count > 0)
            {
                foreach(var show in _shows)
                    show();

                _shows.Clear();
            }
        }
    }
}
