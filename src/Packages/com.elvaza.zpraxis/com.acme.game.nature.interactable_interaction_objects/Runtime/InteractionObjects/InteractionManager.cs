/*
 * Runs the step-by-step interactions of world objects. Components report birth, area entry and
 * destruction through the interaction signal, and born components whose model data has events are
 * listed and given a clickable map marker. A component's current step indexes its object's event
 * list, and that event's rule picks what happens: a statistics event, an alert, or a backpack
 * window for giving, exchanging or long unlocking. A marker click or area entry sets
 * _currentObject, which the public give, take, picture and GetCurrentEvent members then act on.
 * Once the step passes the last event, the marker, list entry and component are removed.
 */
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem;
using InteractionObjects.LongUnlock;
using InteractionObjects.Model;
using Containers.Controllers;
using Markers.Models;
using Markers.Signals;
using ModestTree;
using Other;
using Statistics.Signals;
using Things.Models;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival.Windows;
using UnityEngine;

namespace InteractionObjects
{
    public class InteractionManager
    {
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly InteractionObjectsInstaller.InteractionSignal _interactionSignal;
        private readonly InteractionObjectsModel _model;
        private readonly StatisticsInc _statisticsInc;
        private readonly Transitions _transitions;
        private readonly StackContainer _backpack;
        private readonly Opening _opening;
        private readonly global::Survival.Signals.RemoveItem _removeItem;
        private readonly global::Survival.Signals.EventMessage _eventMessage;

        /// <summary>
        /// Creates the component list and marker map before subscribing, because the handler uses
        /// both as soon as a signal arrives.
        /// </summary>
        public InteractionManager(ListenMarker listenMarker,
            UnlistenMarker unlistenMarker,
            InteractionObjectsInstaller.InteractionSignal interactionSignal,
            InteractionObjectsModel model,
            StatisticsInc statisticsInc,
            Transitions transitions,
            StackContainer backpack,
            Opening opening,
            global::Survival.Signals.RemoveItem removeItem,
            global::Survival.Signals.EventMessage eventMessage)
        {
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _interactionSignal = interactionSignal;
            _model = model;
            _statisticsInc = statisticsInc;
            _transitions = transitions;
            _backpack = backpack;
            _opening = opening;
            _removeItem = removeItem;
            _eventMessage = eventMessage;

            _myComponents = new List<InteractionObjectComponent>();
            _markers = new Dictionary<string, Marker>();

            _interactionSignal.Listen(OnSignalFromComponent);
        }

        /// <summary>
        /// _items and _have are parsed from the current event's Event and Have strings, mapping
        /// item type to count. On each Take or Give click they are replaced with new dictionaries,
        /// and only the empty-Have case clears _have in place. Read Items and Have when they are
        /// needed rather than keeping the returned reference.
        /// </summary>
        private Dictionary<string, int> _items = new Dictionary<string, int>();
        private Dictionary<string, int> _have = new Dictionary<string, int>();
        
        public List<InteractionObjectComponent> MyComponents => _myComponents;
        
        public Dictionary<string, int> Items => _items;

        public Dictionary<string, int> Have => _have;

        public InteractionObjectComponent CurrentObject => _currentObject;

        /// <summary>
        /// _currentObject must already be set by a marker click or area entry. This returns the
        /// model event at that object's present step.
        /// </summary>
        public EventsByRules GetCurrentEvent()
        {
            return _model.Get(_currentObject.Uid).Events[_currentObject.GetStep()];
        }

        private List<InteractionObjectComponent> _myComponents;
        private Dictionary<string, Marker> _markers;
        private InteractionObjectComponent _currentObject;

        /// <summary>
        /// Bundles three window-opening signals from the windows controller, each typed with the
        /// argument its window takes: an item-count map, a backpack mode string, or alert text.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NoHaveItemManager, Dictionary<string, int>> NoHaveItem;
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                NoHaveItem = window.Window<NoHaveItemManager, Dictionary<string, int>>();
                Backpack = window.Window<BackpackManager, string>();
                Alert = window.Window<AlertPopupManager, string>();
            }
        }

        /// <summary>
        /// Objects whose model data has no events are ignored for every action, so they never get a
        /// marker or a place in the list.
        /// </summary>
        private void OnSignalFromComponent(InteractionObjectComponent component, InteractionAction action)
        {
            var data = _model.Get(component.Uid);
            if (data.Events == null || data.Events.Count == 0)
            {
                return;
            }

            switch (action)
            {
                case InteractionAction.IWasBorn:
                    // Repeats are rebuilt on every birth signal, even for a uid that is already
                    // listed. The list entry and the marker are added only once per uid.
                    CreateRepeats(data, component);
                    if (_myComponents.FindIndex(x => x.Uid == component.Uid) == -1)
                    {
                        _myComponents.Add(component);
                        CreateMarker(component);
                    }
                    break;
                case InteractionAction.CameToArea:
                    // Area entry counts only for listed components and only when the current
                    // step's rule is EnterArea. Any other rule at that step leaves the step
                    // unchanged.
                    if (_myComponents.FindIndex(x => x.Uid == component.Uid) == -1)
                    {
                        break;
                    }
                    
                    var rule = data.Events[component.GetStep()].Rule;
                    if (rule == InteractionRules.EnterArea)
                    {
                        // The statistics key is the rule name and the uid joined by a dot.
                        // _currentObject is set before NextStep because NextStep reads it.
                        SendEvent($"{rule}.{data.Uid}");
                        Debug.Log("событие входа в область=" + rule + "." + data.Uid);
                        _currentObject = component;
                        NextStep();
                    }
                    break;
                case InteractionAction.IDestroyed:
                    // Unlike the birth check, which compares Uid, this uses the list's own
                    // equality lookup. The marker is then found by uid.
                    if (_myComponents.Contains(component))
                    {
                        _myComponents.Remove(component);
                        DestroyMarker(component.Uid);
                    }
                    break;
            }
        }

        /// <summary>
        /// Refills the component's per-step repeat values in event order, so the value at position
        /// i belongs to Events[i].
        /// </summary>
        private void CreateRepeats(global::InteractionObjects.Model.InteractionObject data, InteractionObjectComponent component)
        {
            component.ClearRepeats();

            for (int i = 0; i < data.Events.Count; i++)
            {
                component.AddRepeatsInSteps(data.Events[i].Repeat);
            }
        }
        
        /// <summary>
        /// Empty keys are dropped, so no blank statistics event is fired.
        /// </summary>
        private void SendEvent(string dataEvent)
        {
            if (string.IsNullOrEmpty(dataEvent))
            {
                return;
            }
            Debug.Log("statistics inc " + dataEvent);
            _statisticsInc.Fire(dataEvent);
        }

        /// <summary>
        /// Invoked by the marker's click callback. It sets _currentObject first, so the window
        /// callbacks, ObjectGiveItem, ObjectTakeItem and the picture lookup all act on this object.
        /// </summary>
        private void OnMarkerClick(InteractionObjectComponent component)
        {
            var data = _model.Get(component.Uid);
            var evento = data.Events[component.GetStep()];
            var current = evento.Rule;
            var itemEvent = evento.Event;
            var have = evento.Have;
            _currentObject = component;

            switch (current)
            {
                // Take and Give share one path, and the direction comes from which of the event's
                // Have and Event strings are filled. Neither rule advances the step here;
                // ObjectGiveItem or ObjectTakeItem does that later.
                case InteractionRules.Take:
                case InteractionRules.Give:
                    ItemAction(have, itemEvent, data);
                    break;
                case InteractionRules.EnterArea:
                    SendEvent($"{current}.{data.Uid}");
                    Debug.Log("событие клика по области=" + current + "." + data.Uid);
                    NextStep();
                    break;
                // Dialog fires a key of the form Interaction.<uid>.<event> and moves on at once.
                case InteractionRules.Dialog:
                    SendEvent("Interaction." + data.Uid + "." + itemEvent);
                    NextStep();
                    break;
                // PopUp and LongUnlock do not advance the step, so clicking the marker again
                // repeats the same event.
                case InteractionRules.PopUp:
                    _eventMessage.Fire(itemEvent, global::Survival.Windows.EventMessageType.Alert);
                    break;
                case InteractionRules.LongUnlock:
                    LongUnlock(itemEvent);
                    break;
            }
        }

        /// <summary>
        /// Both storing the lock id in LongUnlockManager's static field and opening the backpack in
        /// LongUnlock mode happen inside the callback given to _opening.Run. This way the id is set
        /// just before the window opens.
        /// </summary>
        private void LongUnlock(string lockUid)
        {
            _opening.Run(() =>
            {
                LongUnlockManager.LockUid = lockUid;
                _transitions.Backpack.Fire("LongUnlock");
            });
        }

        private void StartExchange()
        {
            _opening.Run(() =>
            {
                _transitions.Backpack.Fire("Exchange");
            });
        }

        /// <summary>
        /// _items is filled inside the callback, together with opening the backpack in ItemGiver
        /// mode.
        /// </summary>
        private void StartGive(string items)
        {
            _opening.Run(() =>
            {
                _items = CreateItems(items);
                _transitions.Backpack.Fire("ItemGiver");
            });
        }

        /// <summary>
        /// Parses a comma-separated list of type or type/count entries into a map. For example,
        /// "A/3,B" gives A=3 and B=1. A type listed twice throws from Dictionary.Add, and a
        /// non-numeric count throws from int.Parse.
        /// </summary>
        private static Dictionary<string, int> CreateItems(string items)
        {
            var dictionary = new Dictionary<string, int>();
            if (items.Contains(","))
            {
                var tempList = items.Split(',');
                for (int i = 0; i < tempList.Length; i++)
                {
                    var pair = CreateItem(tempList[i]);
                    dictionary.Add(pair.Key, pair.Value);
                }
            }
            else
            {
                var pair = CreateItem(items);
                dictionary.Add(pair.Key, pair.Value);
            }

            return dictionary;
        }

        /// <summary>
        /// Splits on '/': the first part is the type and the second is parsed as the count. Without
        /// a slash the count is 1.
        /// </summary>
        private static KeyValuePair<string, int> CreateItem(string str)
        {
            KeyValuePair<string, int> pair;
            if (str.Contains("/"))
            {
                var temp = str.Split('/');
                pair = new KeyValuePair<string, int>(temp[0], int.Parse(temp[1]));
            }
            else
            {
                pair = new KeyValuePair<string, int>(str, 1);
            }

            return pair;
        }

        /// <summary>
        /// There are three cases, depending on which strings are filled. With no Have, the Event
        /// items are given and _have is emptied. With Have but no Event, the Have items are given,
        /// and _have and _items end up holding the same entries. With both filled it is an
        /// exchange, and both maps are parsed before the window opens.
        /// </summary>
        private void ItemAction(string have, string items, global::InteractionObjects.Model.InteractionObject data)
        {
            if (have.IsEmpty())
            {
                _have.Clear();
                StartGive(items);
                return;
            }
            
            // _have is assigned before the Event check, so it is already set when the Have-only
            // branch returns.
            _have = CreateItems(have);
            
            if (items.IsEmpty())
            {
                StartGive(have);
                return;
            }

            _items = CreateItems(items);
            StartExchange();
        }
        
        private void RemoveItems(string[] items)
        {
            foreach (var typeStr in items)
            {
                _removeItem.Fire(typeStr, 1);
            }
        }

        /// <summary>
        /// Returns an empty string when no object has been chosen or the model has no data for it.
        /// Otherwise it returns the picture of the object's current event.
        /// </summary>
        public string GetPictureCurrentObject()
        {
            if (_currentObject == null)
            {
                return string.Empty;
            }

            var data = _model.Get(_currentObject.Uid);
            if (data == null)
            {
                return string.Empty;
            }

            return data.Events[_currentObject.GetStep()].Picture;
        }

        /// <summary>
        /// Completes a Take/Give marker click: fires Give.&lt;uid&gt; and advances the object
        /// chosen by that click.
        /// </summary>
        public void ObjectGiveItem()
        {
            var data = _model.Get(_currentObject.Uid);
            SendEvent("Give." + data.Uid);
            NextStep();
        }
        
        private bool CheckItems(string[] items)
        {
            foreach (var typeStr in items)
            {
                if (_backpack.Contains(new ThingType(typeStr)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works like ObjectGiveItem, but fires a Take.&lt;uid&gt; key.
        /// </summary>
        public void ObjectTakeItem()
        {
            var data = _model.Get(_currentObject.Uid);
            SendEvent("Take." + data.Uid);
            NextStep();
        }

        /// <summary>
        /// Advances the current object one step and ends it once the step reaches the event count.
        /// For an object with 3 events, the third call moves the step from 2 to 3, and since 3
        /// &gt;= 3 the object is removed.
        /// </summary>
        private void NextStep()
        {
            var data = _model.Get(_currentObject.Uid);
            _currentObject.IncStep();
            if (_currentObject.GetStep() >= data.Events.Count)
            {
                EndObjectInteraction(_currentObject);
            }
        }

        /// <summary>
        /// Removes the marker before dropping and destroying the component, so the marker map never
        /// holds a uid without a listed component.
        /// </summary>
        private void EndObjectInteraction(InteractionObjectComponent component)
        {
            DestroyMarker(component.Uid);
            _myComponents.Remove(component);
            component.Destroy();
        }

        /// <summary>
        /// No marker is made for a component without a marker anchor or for model data with no
        /// marker name. Such objects are still listed and can advance through area entry.
        /// </summary>
        private void CreateMarker(InteractionObjectComponent component)
        {
            if (component.MarkerPosition == null)
            {
                return;
            }

            var data = _model.Get(component.Uid);
            if (string.IsNullOrEmpty(data.Marker))
            {
                return;
            }
            
            var uid = component.Uid;
            // Uids starting with Tent or Desk get the white outline flag.
            var isWhiteOutLine = uid.StartsWith("Tent") || uid.StartsWith("Desk");

            // The click callback captures this component, so a click routes back to OnMarkerClick
            // with it.
            var marker = new Marker(uid, data.Marker, 
                component.MarkerPosition.position, data.MarkerDistance,
                Color.white, new Color32(255, 142, 0, 255), isWhiteOutLine, true, true,
                () => OnMarkerClick(component))
            {
                SupportUid = uid,
                IsAlwaysSelect = true
            };
            // Markers are keyed by uid. The uid check in the birth handler prevents a second Add
            // for the same uid while the first component is listed.
            _markers.Add(component.Uid, marker);
            _listenMarker.Fire(marker);
        }

        /// <summary>
        /// Does nothing for a uid that never got a marker, such as a component without a marker
        /// anchor.
        /// </summary>
        private void DestroyMarker(string uid)
        {
            if (!_markers.TryGetValue(uid, out var marker))
            {
                return;
            }
            
            _unlistenMarker.Fire(marker);
            _markers.Remove(uid);
        }
    }
}
