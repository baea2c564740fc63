/*
 * Panel that lists quests, reusing sub-panels created from a prefab. Set grows the pool as needed,
 * fills one sub-panel per quest with its number, localized description, conditions, rewards and
 * state, and hides the surplus. Listen then binds take and show callbacks by position, so it only
 * covers sub-panels that exist when it is called and should follow Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Quests;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIView
{
    public class UINewQuestsPanel : AbstractPanel
    {
        [SerializeField] private UIQuestSubPanel _questPrefab;
        [SerializeField] private Transform _rootTransform;
        [Inject] private LocalizationManager _localization;
        
        private readonly List<UIQuestSubPanel> _panels = new List<UIQuestSubPanel>();
        
        public void Set (List<QuestsNewManager.QuestJson> quests)
        {
            for (var i = 0; i < quests.Count; i++)
            {
                // Sub-panels are only ever added, never destroyed; e.g. 3 quests after 5 were
                // shown keeps 5 panels, refilling the first 3 and hiding the last 2.
                if (_panels.Count <= i)
                {
                    var q = Instantiate(_questPrefab, _rootTransform, false);
                    _panels.Add(q);
                }
                
                _panels[i].Activate();
                // Numbers are 1-based for display.
                var number = (i + 1).ToString();
                
                var quest = quests[i];
                var description = _localization.Get("Quest.Description", quest.Uid, false);

                // Dots in the uid become underscores, so uid a.b gives Show_a_b.
                var showKey = "Show_"+quest.Uid.Replace(".", "_");
                
                // Only the first unfinished condition, one whose Count is below Max, decides
                // whether the sub-panel reacts to clicks, and only when its key contains one of
                // the listed fragments.
                var weHaveCraft = quest.Conditions.FirstOrDefault(x => x.Count < x.Max);
                var doOnClick = weHaveCraft != null && (weHaveCraft.Key.Contains("craft.item.") ||
                                                      weHaveCraft.Key.Contains("Cook.") ||
                                                      weHaveCraft.Key.Contains("Take.") ||
                                                      weHaveCraft.Key.Contains("island.arrived"));

                if (!EventQuestStarter.BEGIN_ISLAND_QUEST)
                {
                    doOnClick = false;
                }
                
                _panels[i].Set(number, quest.Icon, description, quest.Conditions, quest.Rewards, quest.State, showKey, doOnClick);
                _panels[i].SetTexts(_localization);
            }

            for (var i = quests.Count; i < _panels.Count; i++)
            {
                _panels[i].Deactivate();
            }
        }

        public void Listen(Action<int> onTake, Action<int> onShow)
        {
            for (var i = 0; i < _panels.Count; i++)
            {
                // Copies the index so each closure keeps its own value instead of sharing the loop
                // variable.
                var j = i;
                _panels[i].Listen(()=>onTake(j), ()=>onShow(j));
            }
        }

        public override void Unlisten()
        {
            foreach (var panel in _panels)
            {
                panel.Unlisten();
            }
        }

        public void ShowQuest(int index)
        {
            // Indexes past the end of the pool are ignored.
            if (index >= _panels.Count)
            {
                return;
            }
            
            _panels[index].transform.SetAsFirstSibling();
            _panels[index].SetDoneFramework();
        }
    }
}
