/*
 * Turns game actions into named analytics events sent through AnalyticsManager, most with a
 * one-entry parameter dictionary built by GetDictionary. Persistent counters and markers live in
 * IDataService under the SAVE_ keys: once-only event names, islands visited, deaths, videos shown,
 * coins spent and the first-seen time. Milestone events check IsAlreadySend, send, then add their
 * name to the list and save it, so each fires at most once while the saved list survives. Quest
 * events derive short names from localized quest text in GetQuestName.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Enums;
using Survival;
using UnityEngine;

namespace Garmerix
{
    public class AnalyticsRaft
    {
        /// <summary>
        /// Names of once-only events already sent; IsAlreadySend searches it and SaveEvents stores
        /// it whole under SAVE_EVENTS.
        /// </summary>
        [Serializable]
        class LastEvents
        {
            public List<string> LastSendEvents = new List<string>();
        }

        [Serializable]
        class FloatingItem
        {
            public string Uid;
            public int Count;
        }

        /// <summary>
        /// Per-uid counters loaded from SAVE_ITEMS at construction.
        /// </summary>
        [Serializable]
        class FloatingItems
        {
            public List<FloatingItem> Items = new List<FloatingItem>();
        }

        /// <summary>
        /// Members are lowercased into parameter keys, e.g. Skin becomes "skin".
        /// </summary>
        public enum TypeNewYearPurchases
        {
            Hook,
            Skin,
            Video,
            Small,
            Big
        }


        private readonly AnalyticsManager _analyticsManager;
        private readonly IDataService _dataService;
        private readonly LocalizationManager _localization;

        private LastEvents _lastSendEvents = new LastEvents();
        private FloatingItems _floatingItems = new FloatingItems();

        private const string SAVE_EVENTS = "save.last.events";
        private const string SAVE_ISLANDS = "save.visited.islands";
        private const string SAVE_ITEMS = "save.floating.items.counter";
        private const string SAVE_TUTORIAL_DEATH = "save.tutorial.death";

        private const string SAVE_SHOW_VIDEO = "save.show.video.5";
        private const string SAVE_TIME_IN_GAME = "save.time.in.game";
        private const string SAVE_SPENT_COINS = "save.spent.coins.20";

        /// <summary>
        /// Count of OnIslandGoBack calls, persisted under SAVE_ISLANDS.
        /// </summary>
        private int _visitedIslands;

        public AnalyticsRaft(AnalyticsManager analyticsManager, IDataService dataService,
            LocalizationManager localization)
        {
            _analyticsManager = analyticsManager;
            _dataService = dataService;
            _localization = localization;

            // Loads each saved value before any event method can read it.
            LoadEvents();
            LoadIslands();
            LoadItems();
        }

        public void SandboxUnlock()
        {
            _analyticsManager.Event("game.sandbox", GetDictionary("unlock", string.Empty));
        }

        public void SandboxStart()
        {
            _analyticsManager.Event("game.sandbox", GetDictionary("start", string.Empty));
        }

        public void OnCraftResources(string resource)
        {
            _analyticsManager.Event("game.craft.resources", GetDictionary("resource", resource));
        }

        public void OnCraftBuilding(string buildingName)
        {
            _analyticsManager.Event("game.craft.building", GetDictionary("building", buildingName));
        }

        public void OnStudyRecipe(string recipeName)
        {
            _analyticsManager.Event("game.craft.research", GetDictionary("recipe", recipeName));
        }

        public void OnBuildingUpgrade(string buildingName, int level)
        {
            // The building name is the key and the level goes into the value: ("Sawmill", 2) sends
            // {"Sawmill": "level2"}.
            _analyticsManager.Event("game.craft.upgrade", GetDictionary(buildingName, "level" + level));
        }

        public void OnBuildingExtendCells(string buildingName, int count)
        {
            _analyticsManager.Event("game.craft.process", GetDictionary(buildingName, "count" + count));
        }

        public void OnDublonSubstract(string placement)
        {
            _analyticsManager.Event("ad.coins.spend", GetDictionary("placement", placement));
        }

        public void OnDublonAdd(string placement)
        {
            // Null or empty placements send nothing.
            if (string.IsNullOrEmpty(placement))
                return;
            _analyticsManager.Event("ad.coins.get", GetDictionary("placement", placement));
        }

        public void SharkRaftAttack()
        {
            _analyticsManager.Event("game.shark", GetDictionary("attack_raft", string.Empty));
        }

        public void SharkAwayOfRaft()
        {
            _analyticsManager.Event("game.shark", GetDictionary("away", string.Empty));
        }

        public void SharkDestructPieceOfRaft()
        {
            _analyticsManager.Event("game.shark", GetDictionary("destruction_raft", string.Empty));
        }

        public void SharkKilled()
        {
            _analyticsManager.Event("game.shark", GetDictionary("killed", string.Empty));
        }

        public void GetFloatingItem(IPickable pickable)
        {
        }

        public void SpawnFloatingItem(string uid)
        {
        }

        public void OnIslandStart()
        {
            // Sends a nested dictionary, {"count": {"travel.count": "1"}} when no trip has been
            // completed.
            var count = GetDictionary("travel.count", GetVisitedIslands().ToString());
            _analyticsManager.Event("game.island.travel",
                new Dictionary<string, object>
                {
                    { "count", count }
                });
        }

        public int GetVisitedIslands()
        {
            // Adds one so the trip in progress is counted: with none completed it reports 1.
            return _visitedIslands + 1;
        }

        public void OnIslandComplete()
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("complete", string.Empty));
        }

        public void OnIslandSpeedup(string type)
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("speedup", type));
        }

        public void OnIslandDie()
        {
            // Persisted death counter; the event carries the count including this death, e.g. a
            // stored 2 sends "3" and stores 3.
            int count = 0;
            
            if (_dataService.Has(SAVE_TUTORIAL_DEATH))
            {
                count = _dataService.GetInt(SAVE_TUTORIAL_DEATH);
            }
            count++;

            _analyticsManager.Event("game.island.travel", GetDictionary("die", count.ToString()));

            // Stored after sending and saved at once, so a restart keeps the count.
            _dataService.SetInt(SAVE_TUTORIAL_DEATH, count);
            _dataService.Save();
        }

        public void OnIslandGoBack()
        {
            _analyticsManager.Event("game.island.travel", GetDictionary("goback", string.Empty));
            // Incremented after the goback event so the next OnIslandStart reports one higher.
            _visitedIslands++;
            SaveIslands();
        }

        public void OnDeathInTutorial()
        {
            _analyticsManager.Event("island.spider.die");
        }

        public void NeedProcessesWindow()
        {
            _analyticsManager.Event("games.processes.need");
        }

        public void BuyProcess(int time)
        {
            _analyticsManager.Event("games.processes.add", GetDictionary("time", time.ToString()));
        }

        public void OpenSpecialOffer()
        {
            _analyticsManager.Event("ab.show.windows");
        }

        public void CloseSpecialOffer()
        {
            _analyticsManager.Event("ab.push.close");
        }

        public void ClickOnPurchseInSpecialOffer()
        {
            _analyticsManager.Event("ab.push.purchase");
        }

        public void PlaceButtonSpecialOffer(int place)
        {
            string button = place == 0 ? "button_up" : "button_down";
        }

        public void SendAdvertiseIsReady()
        {
            Debug.Log("[Raft] Video preload OK!");
            _analyticsManager.Event("ad.preload.vast.complete");
        }

        public void BuildConstruction(string construction)
        {
            // Only these three names produce an event, e.g. "tracking_building_Furnace"; any other
            // construction sends nothing.
            if (construction == "Furnace" || construction == "Campfire" || construction == "Sawmill")
            {
                string eventName = "tracking_building_" + construction;
                _analyticsManager.Event(eventName);
            }
        }

        public void ShowVideo()
        {
            int count = 0;
            if (_dataService.Has(SAVE_SHOW_VIDEO))
            {
                count = _dataService.GetInt(SAVE_SHOW_VIDEO);
            }

            // The persisted count rises before the checks, so ShowVideo(1) sees 1 on the first
            // call ever.
            count++;

            _dataService.SetInt(SAVE_SHOW_VIDEO, count);
            _dataService.Save();

            // Each threshold fires on an exact match, once: counts 1, 2 and 5 send, while 3, 4 and
            // 6 onward add nothing.
            ShowVideo(1);
            ShowVideo(2);
            ShowVideo(5);
        }

        private void ShowVideo(int quantity)
        {
            var eventName = "tracking_ad_vast_count_" + quantity;

            if (IsAlreadySend(eventName))
                return;

            int count = 0;
            // Reads the stored count again rather than taking it as a parameter; the public
            // overload has just saved it.
            if (_dataService.Has(SAVE_SHOW_VIDEO))
            {
                count = _dataService.GetInt(SAVE_SHOW_VIDEO);
            }

            if (count == quantity)
            {
                _analyticsManager.Event(eventName);
                _lastSendEvents.LastSendEvents.Add(eventName);
                SaveEvents();
            }
        }

        public void UpLevel(int level)
        {
            // Each level's event is sent once, e.g. UpLevel(4) called twice sends
            // tracking_level_up_4 only the first time.
            var eventName = "tracking_level_up_" + level;

            if (IsAlreadySend(eventName))
                return;
            _analyticsManager.Event(eventName);
            _lastSendEvents.LastSendEvents.Add(eventName);
            SaveEvents();
        }

        public void TutorialEnd()
        {
            _analyticsManager.Event("tracking_tutorial_complete");
        }

        public void PlayerInGameRetention()
        {
            // The first call only stores the current ticks as the starting time and sends nothing.
            if (!_dataService.Has(SAVE_TIME_IN_GAME))
            {
                _dataService.SetLong(SAVE_TIME_IN_GAME, DateTime.Now.Ticks);
                _dataService.Save();
                return;
            }

            // Checks the largest span first and stops at the first true, which PlayerInGame
            // returns both for a milestone sent earlier and for one sent now. Example: if the
            // first check after start happens at 50 hours, day 3 fails, day 2 sends, and day 1 is
            // then skipped on every later call.
            if (PlayerInGame(3))
                return;

            if (PlayerInGame(2))
                return;

            PlayerInGame(1);
        }

        private bool PlayerInGame(int days)
        {
            var eventName = "tracking_retention_" + days;
            if (IsAlreadySend(eventName))
                return true;

            long timeInGame = DateTime.Now.Ticks - _dataService.GetLong(SAVE_TIME_IN_GAME);
            // Integer division gives whole elapsed hours, so 47 h 59 min counts as 47 and day 2's
            // 48-hour mark is not yet met.
            long time = timeInGame / TimeSpan.TicksPerSecond / 60 / 60;

            if (time >= 24 * days)
            {
                _analyticsManager.Event(eventName);
                _lastSendEvents.LastSendEvents.Add(eventName);
                SaveEvents();
                return true;
            }

            return false;
        }

        public void PlayerSpend20Coins(int coins)
        {
            // Once the milestone is sent, later spending is no longer accumulated.
            if (IsAlreadySend("tracking_ad_coins_spent_20"))
                return;

            int count = 0;
            if (_dataService.Has(SAVE_SPENT_COINS))
            {
                count = _dataService.GetInt(SAVE_SPENT_COINS);
            }

            // Accumulates across calls: spending 12 then 9 stores 21 and sends the event on the
            // second call.
            count += coins;

            _dataService.SetInt(SAVE_SPENT_COINS, count);
            _dataService.Save();

            if (count >= 20)
            {
                _analyticsManager.Event("tracking_ad_coins_spent_20");
                _lastSendEvents.LastSendEvents.Add("tracking_ad_coins_spent_20");
                SaveEvents();
            }
        }

        public void OpenLocation(int count)
        {
            // Nested like OnIslandStart: {"count": {"anchor.count": "3"}} for count 3.
            var value = GetDictionary("anchor.count", count.ToString());
            _analyticsManager.Event("game.island.anchor.", new Dictionary<string, object>
            {
                {
                    "count", value
                }
            });
        }

        public void StartQuest(string questUid)
        {
            var questName = GetQuestName(questUid);
            // The once-only key ("start.name") differs from the sent key ("name.start"); quests
            // whose names shorten alike share one key.
            var eventName = "start." + questName;
            
            if (IsAlreadySend(eventName))
                return;
            
            _analyticsManager.Event("game.quest.steps", GetDictionary(questName + ".start", string.Empty));
            
            _lastSendEvents.LastSendEvents.Add(eventName);
            SaveEvents();
        }
        
        public void FinishQuest(string questUid)
        {
            var questName = GetQuestName(questUid);
            var eventName = "finish." + questName;
            
            if (IsAlreadySend(eventName))
                return;
            
            _analyticsManager.Event("game.quest.steps", GetDictionary(questName+ ".finish", string.Empty));
            
            _lastSendEvents.LastSendEvents.Add(eventName);
            SaveEvents();
        }

        public void FinishStep(string questUid, int stepIndex)
        {
            var questName = GetQuestName(questUid);
            var eventName = "finish." + questName + "." + stepIndex;
            
            if (IsAlreadySend(eventName))
                return;
            
            // E.g. quest name "find_boat" and step 2 give "find_boatSub2.finish".
            var stepQuestName = questName + "Sub" + stepIndex + ".finish";
            
            _analyticsManager.Event("game.quest.steps", GetDictionary(stepQuestName, string.Empty));
            
            _lastSendEvents.LastSendEvents.Add(eventName);
            SaveEvents();
        }

        private string GetQuestName(string questUid)
        {
            // Looks up the quest's name text in Traditional Chinese; a result equal to "Exception"
            // makes the uid the name.
            var questName = _localization.Get("Quest.Name", questUid, Language.ChineseTraditional);

            if (questName == "Exception")
                return questUid;
            
            // Splits on single spaces; empty pieces from repeated spaces fail the length test and
            // vanish.
            var split = questName.Split(' ');
            StringBuilder builder = new StringBuilder();

            // Keeps words longer than three characters, each followed by an underscore: "Find the
            // old boat" builds "Find_boat_".
            for (int i = 0; i < split.Length; i++)
            {
                if(split[i].Length > 3)
                    builder.Append(split[i]).Append("_");
            }

            // With no qualifying word the returned text embeds the uid and then becomes part of
            // the event names.
            if (string.IsNullOrEmpty(builder.ToString()))
                return "Add localization to quest " + questUid;
            
            // Strips the underscore left by the last appended word, giving "Find_boat", which is
            // returned lowercased as "find_boat".
            if(builder[builder.Length - 1] == '_')
                builder.Length--;
            
            // Cut to 20 characters before lowercasing; the cut can split a word or leave an
            // underscore at the end.
            if(builder.Length > 20)
                builder.Length = 20;
            
            return builder.ToString().ToLower();
        }

        public void SplashScreenStart()
        {
            _analyticsManager.Event("game.quest.steps", GetDictionary("splashscreen.start", string.Empty));
        }
        
        public void OnTutorialEvent(string name)
        {
        }

        public void OnTutorialStep(string step)
        {
        }

        public void NewYearPurchases(TypeNewYearPurchases type)
        {
            // Example: Video sends {"video": ""} under games.christmas.
            _analyticsManager.Event("games.christmas", GetDictionary(type.ToString().ToLower(), string.Empty));
        }
        
        public void NewYearBallsPurchases( TypeNewYearPurchases type)
        {
            var info = GetDictionary(type.ToString().ToLower(), string.Empty);
            // Wraps the type entry under "get_balls".
            var part1 = new Dictionary<string, object> { { "get_balls", info } };
            _analyticsManager.Event("games.christmas", part1);
        }

        public void PlayerRespawn(Save.RespawnType type)
        {
           // Sends the enum member name unchanged, not lowercased as SendDeathEvent does.
           _analyticsManager.Event( "player.respawn", GetDictionary("type", type.ToString()));
        }
        
        public void SuperboxPrizeReceive(string item)
        {
           _analyticsManager.Event( "game.gacha", GetDictionary("drop", item));
        }

        public void SendDeathEvent(string kind, Save.RespawnType respawnType)
        {
            var kindRespawn = string.Empty;
            // Only Free, Video and Dublon respawns send an event, with the type lowercased as the
            // resurrection value; other types send nothing.
            switch (respawnType)
            {
                case Save.RespawnType.Free:
                case Save.RespawnType.Video:
                case Save.RespawnType.Dublon:
                    kindRespawn = respawnType.ToString().ToLower();
                    _analyticsManager.Event("game.death", new Dictionary<string, object>
                    {
                        { "reason", kind },
                        { "resurrection", kindRespawn }
                    });
                    break;
            }
        }

        bool IsAlreadySend(string eventName)
        {
            // Linear, case-sensitive search of the sent-events list.
            return _lastSendEvents.LastSendEvents.FindIndex(x => x.Equals(eventName)) != -1;
        }

        /// <summary>
        /// Builds a one-entry dictionary; event methods pass an empty value when the key alone
        /// carries the meaning.
        /// </summary>
        Dictionary<string, object> GetDictionary(string key, string value)
        {
            return new Dictionary<string, object>
            {
                {
                    key, value
                }
            };
        }

        void SaveEvents()
        {
            // Writes the whole list and saves immediately, on every new milestone.
            _dataService.SetObject<LastEvents>(SAVE_EVENTS, _lastSendEvents);
            _dataService.Save();
        }

        void LoadEvents()
        {
            if (_dataService.Has(SAVE_EVENTS))
            {
                _lastSendEvents = _dataService.GetObject<LastEvents>(SAVE_EVENTS);
            }

            // A stored value that comes back null is replaced by an empty list, so IsAlreadySend
            // always has a list to search.
            if (_lastSendEvents == null)
            {
                _lastSendEvents = new LastEvents();
            }
        }

        void LoadIslands()
        {
            // Reads with 0 passed as the default value.
            _visitedIslands = _dataService.GetInt(SAVE_ISLANDS, 0);
        }

        void SaveIslands()
        {
            _dataService.SetInt(SAVE_ISLANDS, _visitedIslands);
            _dataService.Save();
        }

        public void DeleteIslands()
        {
            // Resets the trip count and saves it, so the next OnIslandStart reports 1 again.
            _visitedIslands = 0;
            SaveIslands();
        }

        void SaveItems()
        {
            _dataService.SetObject<FloatingItems>(SAVE_ITEMS, _floatingItems);
            _dataService.Save();
        }

        void LoadItems()
        {
            if (_dataService.Has(SAVE_ITEMS))
            {
                _floatingItems = _dataService.GetObject<FloatingItems>(SAVE_ITEMS);
            }

            // Same null fallback as LoadEvents.
            if (_floatingItems == null)
            {
                _floatingItems = new FloatingItems();
            }
        }

        public void PhotoOpen()
        {
            _analyticsManager.Event( "game.photo", GetDictionary("open", string.Empty));
        }
        
        public void PhotoCreate()
        {
            _analyticsManager.Event( "game.photo", GetDictionary("create", string.Empty));
        }
        
        public void PhotoDownload()
        {
            _analyticsManager.Event( "game.photo", GetDictionary("download", string.Empty));
        }
        
        public void PhotoShare()
        {
            _analyticsManager.Event( "game.photo", GetDictionary("share", string.Empty));
        }
    }
}
