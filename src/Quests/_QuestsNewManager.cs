/*
 * Keeps the player's active quests as a serializable list, saved under one data-service key, and
 * drives the quest panel. StartQuest copies a database quest into the list and RefreshQuest raises
 * its progress counts. DoneQuest marks a quest done and hands its reward cells to the inventory;
 * once space is found, the quest goes to the callback given to ListenDone and is removed. Every
 * change is saved right away. Listen sorts the list and shows it, Unlisten demotes quests still
 * marked New, and OnShow sends the player to where the first unfinished condition can be worked
 * on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Utilities;
using Containers.Models;
using Observer.Interfaces;
using Quests;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.UIView;
using ModestTree;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class QuestsNewManager : IQuest, IInitializable, IPanel
    {
        private const string QUESTS_KEY = "QuestsInProgress";

        /// <summary>
        /// Public static; Refresh expands the quest with this uid if it is in the list.
        /// </summary>
        public static string OpenQuest;

        private readonly UINewQuestsPanel _view;
        private readonly QuestsDatabase _db;
        private readonly IDataService _dataService;
        private readonly AddItemGroup _addItems;
        private readonly OnBack _onBack;
        private readonly PlayerPositionManager _playerPositionManager;
        private readonly Things.Models.Items _items;
        private readonly StationManager _stationManager;
        private readonly Transitions _transitions;
        private readonly InteractableInterface.Signals.UpdateInterfaceTree _updateInterfaceTree;

        private Action<Quest> _onDone;

        private QuestsJson _quests = new QuestsJson();

        public QuestsNewManager(UINewQuestsPanel view, IDataService dataService, AddItemGroup addItems, 
            OnBack onBack, PlayerPositionManager playerPositionManager, Things.Models.Items items, 
            StationManager stationManager, Transitions transitions, InteractableInterface.Signals.UpdateInterfaceTree updateInterfaceTree,
            QuestsDatabase db)
        {
            _view = view;
            _db = db;
            _addItems = addItems;
            _dataService = dataService;
            _onBack = onBack;
            _playerPositionManager = playerPositionManager;
            _items = items;
            _stationManager = stationManager;
            _transitions = transitions;
            _updateInterfaceTree = updateInterfaceTree;
        }
        
        public string Uid { get { return "QuestsNew"; } }

        public int Count { get { return _quests.Quests.Count; } }
        
        public void Clear()
        {
            // Removes the saved list as well as the in-memory one, so a later Load finds nothing.
            _dataService.Delete(QUESTS_KEY);
            _quests = new QuestsJson();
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
            Refresh();

            _view.Listen(OnTake, OnShow);
        }

        public void ListenDone(Action<Quest> onDone)
        {
            _onDone = onDone;
        }

        public void UnlistenDone()
        {
            _onDone = null;
        }

        public void Unlisten()
        {
            _view.Unlisten();
            
            SetNoneState();
        }

        public void Initialize()
        {
            Load();
        }

        private void Refresh()
        {
            // States sort New (2), then None (1), then Done (0), and newest start time comes first
            // within a state. This sorted order is kept, and the indexes used by OnTake and OnShow
            // refer to it.
            _quests.Quests = _quests.Quests.OrderByDescending(x => x.State).ThenByDescending(x => x.StartTime).ToList();
            
            _view.Set(_quests.Quests);
            
            _updateInterfaceTree.Fire();
            
            var index = _quests.Quests.FindIndex(x => x.Uid == OpenQuest);

            if (index != -1)
                _view.ShowQuest(index);
        }

        private void AddQuest(QuestEntry quest)
        {
            var conditions = new List<Condition>();
            var rewards = new List<Reward>();

            var originalQuest = _db.Get(quest.Uid);

            // Stored conditions keep only the visible ones, in database order, while Count and Key
            // come from the entry at the same database index i; RefreshQuest relies on this order
            // to match them back up.
            for (var i = 0; i < originalQuest.Conditions.Count; i++)
            {
                if (!originalQuest.Conditions[i].Visible) 
                    continue;
                
                var condition = new Condition
                {
                    Icon = originalQuest.Conditions[i].KeyIcon,
                    Max = originalQuest.Conditions[i].Value,
                    Count = quest.Conditions[i].Count,
                    Key = quest.Conditions[i].Key,
                };
                conditions.Add(condition);
            }

            foreach (var reward in originalQuest.Rewards)
            {
                var cell = new Cell();
                cell.Set(reward.Item, reward.Amount);

                var r = new Reward
                {
                    Cell = cell
                };

                rewards.Add(r);
            }

            // StartTime is in DateTime ticks and serves as Refresh's secondary sort key.
            var newJQuest = new QuestJson
            {
                Uid = quest.Uid,
                StartTime = DateTime.Now.Ticks,
                Icon = quest.Icon,
                Conditions = conditions,
                Rewards = rewards,
                State = State.New
            };
            
            _quests.Quests.Add(newJQuest);
        }

        private bool Contains(string uid)
        {
            return _quests.Quests.Exists(x => x.Uid == uid);
        }

        private void SetNoneState()
        {
            foreach (var quest in _quests.Quests)
            {
                if(quest.State != State.New)
                    continue;

                // A demoted quest no longer sorts above None quests after the panel closes; a save
                // runs once for each quest demoted.
                quest.State = State.None;
                
                Save();
            }
        }
        
        private void OnTake(int index)
        {
            // Captures the index now; OnExtend runs only if the inventory reports enough space,
            // and then it removes the quest at that index.
            Action extend = () => OnExtend(index);
            
            var currencies = _quests.Quests[index].Rewards.Select(x => x.Cell).ToArray();
            
            var data = new InventoryObserver.Data
            {
                Cells = currencies,
                OnSpaceEnough = extend,
                Placement = "QuestDone"
            };

            _addItems.Fire(data);
        }

        private void OnExtend(int index)
        {
            // The window is closed before the bounds check, so this happens even when the index is
            // invalid.
            _onBack.Fire();

            if (index < 0 || index >= _quests.Quests.Count)
            {
                Debug.LogErrorFormat("[{0}] can'f find quest = '{1}'", GetType(), index);
                return;
            }

            var quest = _quests.Quests[index];

            if (quest == null)
            {
                Debug.LogErrorFormat("[{0}] can'f find quest = '{1}'", GetType(), index);
                return;
            }

            var originQuest = _db.Get(quest.Uid);

            if (_onDone != null)
            {
                // The callback receives the database quest, not the stored copy.
                _onDone(originQuest);
            }
            
            _quests.Quests.RemoveAt(index);
            
            Save();
        }

        private void OnShow(int index)
        {
            // After the tutorial, the first unfinished condition decides where to go. Before it,
            // OnShow goes to the OnTutorial08 step only if Quest8 is in the list; otherwise the
            // panel just closes.
            if (Quests.EventQuestStarter.TutorialDone)
            foreach (var condition in _quests.Quests[index].Conditions)
            {
                // Skips conditions whose Count has reached Max.
                if(!(condition.Max > condition.Count))
                    continue;

                // Keys are dot-separated; for a key of the form a.Cook.c, Make opens station a
                // with item uid c.
                var str = condition.Key.Split('.');
                // A Radar key opens the Radar station with parts 2 and 3 joined by a dot. It has
                // no break, so the checks below still run for it.
                if (str[0] == "Radar")
                {
                    Make(str[0],str[2] + '.' + str[3]);
                }
                if (str[1] == "Cook"||
                    str[1] == "Take")
                {
                    Make(str[0], str[2]);
                    break;
                }
                if(str[0] == "craft" && str[1] == "item")
                {
                    Craft(str[2]);
                    break;
                }
                if (str[0] == "island" && str[1] == "arrived")
                {
                    // island.arrived keys hold the island uid with underscores, which are turned
                    // back into dots for the map pulse.
                    MapComplexManager.PulseUid = str[2].Replace("_", ".");
                    ShowIsland();
                    break;
                }
            }
            else
            {
                if (_quests.Quests.Find(x => x.Uid == "Quest8")!=null)
                {
                    ShowPanau();
                }
                else
                {
                    _transitions.Back.Fire();
                }
            }
        }

        private void Make(string stationName, string uid)
        {
            // Opens a station only when the player's position state is InNowhere and the uid names
            // a known item; otherwise the tap does nothing.
            if (_playerPositionManager.PlayerPosition.State != Position.InNowhere) 
                return;

            if (_items.List.Find(i => i.Uid.Uid == uid) == null) 
                return;
            
            _transitions.Back.Fire();
            
            _stationManager.Open(stationName, uid);
        }

        private void Craft(string recipe)
        {
            _transitions.Back.Fire();
            _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue(recipe));
        }

        private void ShowIsland()
        {
            _transitions.Back.Fire();
            _transitions.MapWindow.Fire();
        }

        private void ShowPanau()
        {
            _transitions.Back.Fire();
            
            // Finds the tutorial scene object in the loaded scene and calls its OnTutorial08 step.
            UnityEngine.Object.FindObjectOfType<DefaultNamespace.Tutorial.TutorialScene>().OnTutorial08();
        }
        
        private void Load()
        {
            // Without a saved entry, the empty list from the field initializer stays.
            if (_dataService.Has(QUESTS_KEY))
            {
                _quests = _dataService.GetObject<QuestsJson>(QUESTS_KEY);
            }
        }
        
        private void Save()
        {
            _dataService.SetObject(QUESTS_KEY, _quests);
        }

        public void StartQuest(QuestEntry entry)
        {
            // A quest already in the list is not added again.
            if(Contains(entry.Uid))
                return;
            
            AddQuest(entry);
            
            Save();
        }

        public void RefreshQuest(QuestEntry entry)
        {
            var index = _quests.Quests.FindIndex(x => x.Uid == entry.Uid);
            if (index == -1) return;
            
            var quest = _quests.Quests[index];
            var conditions = quest.Conditions;
            var originalQuest = _db.Get(entry.Uid);

            // i walks the database conditions and j the stored visible ones, and hidden database
            // conditions advance only i. Example: database [hidden, visible with Value 5], stored
            // count 3, entry count 7 at index 1. Here i=0 is skipped, i=1 pairs with j=0, and
            // since 3 < 7 the stored count becomes Clamp(7, 0, 5) = 5.
            for (int i = 0, j = 0; i < originalQuest.Conditions.Count && j < conditions.Count; i++)
            {
                if (!originalQuest.Conditions[i].Visible)
                    continue;

                var stored = conditions[j++];
                // Counts only ever rise; an entry reporting a lower count leaves the stored value
                // unchanged.
                if(!(stored.Count < entry.Conditions[i].Count))              
                    continue;
                
                stored.Count = Mathf.Clamp((int)entry.Conditions[i].Count, 0, (int)originalQuest.Conditions[i].Value);
            }

            Save();
        }

        public void DoneQuest(QuestEntry entry)
        {            
            var index = _quests.Quests.FindIndex(x => x.Uid == entry.Uid);
            
            // A missing uid gives index -1 and so a null quest, which is logged below.
            var quest = index >= _quests.Quests.Count || index < 0 ? null : _quests.Quests[index];
            
            if (quest == null) 
            {
                Debug.LogErrorFormat("[{0}] can't find done quest {1}. Index = {2}", GetType(), entry.Uid, index);
                return;
            }
            
            // Resetting StartTime makes this quest the newest among the Done quests in the next
            // sort.
            quest.StartTime = DateTime.Now.Ticks;

            quest.State = State.Done;
            
            Save();

            // Rewards are offered right away; the quest leaves the list only when OnExtend runs.
            OnTake(index);
        }

        public string GetCurrentIcon()
        {
            if (_quests.Quests.IsEmpty())
            {
                return "quest";
            }

            // Takes the last entry in current order; after a Refresh, that is the lowest-state and
            // oldest quest.
            var lastNuzzleQuest = _quests.Quests.Last();
            if (lastNuzzleQuest == null)
            {
                return "quest";
            }

            foreach (var condition in lastNuzzleQuest.Conditions)
            {
                // A condition within 0.1 of its Max counts as complete. The first incomplete
                // condition supplies the icon, and a quest without one falls back to quest.
                if (Math.Abs(condition.Count - condition.Max) < 0.1f)
                {
                    continue;
                }

                return condition.Icon;
            }

            return "quest";
        }
        
        [Serializable]
        public class Condition
        {
            public string Icon;
            public double Count;
            public double Max;
            public string Key;
        }

        [Serializable]
        public class Reward
        {
            public Cell Cell;
        }
        
        [Serializable]
        public class QuestJson
        {
            public string Uid;
            public long StartTime;
            public string Icon;
            public List<Condition> Conditions;
            public List<Reward> Rewards;
            public State State;
        }

        [Serializable]
        public class QuestsJson
        {
            public List<QuestJson> Quests;

            public QuestsJson()
            {
                Quests = new List<QuestJson>();
            }
        }

        /// <summary>
        /// Bundles the signals OnShow uses to leave the panel: the crafting window opened on a
        /// recipe, the map window, and back.
        /// </summary>
        public class Transitions
        {
            public OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;
            public OpenSignal<MapComplexManager> MapWindow;
            public OnBack Back;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Crafting = window.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
                MapWindow = window.Window<MapComplexManager>();
                Back = onBack;
            }
        }
        
        /// <summary>
        /// These numeric values set Refresh's sort order, so changing them reorders the panel.
        /// </summary>
        [Serializable]
        public enum State
        {
            Done = 0,
            None = 1,
            New = 2,
        }
    }
}
