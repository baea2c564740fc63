/*
 * A group of tab buttons set up in the inspector. Each button reports its tab's type string to one
 * switch callback, and SetSwitch marks the tab whose type matches. Visibility can be set for all
 * tabs at once or for the tabs of one type.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Widgets
{
    public class UITabSwitchGroup : MonoBehaviour
    {
        [Serializable]
        public class Tab
        {
            public string Type;
            public UISimpleButton Button;
            public GameObject Selected;
        }

        [SerializeField] private Tab[] _tabs;

        public void Listen(Action<string> onSwitch)
        {
            foreach (var tab in _tabs)
                tab.Button.Listen(onSwitch, tab.Type);
        }

        public void Unlisten()
        {
            foreach (var tab in _tabs)
                tab.Button.Unlisten();
        }

        public void SetSwitch(string type)
        {
            // An unknown type deselects every tab, and tabs that share a type are marked together.
            foreach (var tab in _tabs)
                tab.Selected.SetActive(tab.Type == type);
        }

        public void HideSwitches()
        {
            foreach (var tab in _tabs)
                tab.Button.gameObject.SetActive(false);
        }

        public void SetSwitchVisible(string type, bool active)
        {
            foreach (var tab in _tabs)
                if (tab.Type == type)
                    tab.Button.gameObject.SetActive(active);
        }
    }
}
