/*
 * Component for one social network button, holding its Image, its Button, the Settings it is given
 * and a click callback. The serializable Settings carries the Id that SidePanelManager filters and
 * logs, the Url it opens and the Icon sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
    public class SocialButton : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Button _button;

        private Settings _settings;
        private Action<Settings> _callback;

        public void Set(Settings settings)
        {
            
        }

        public void Listen(Action<Settings> callback)
        {
        }

        public void Unlisten()
        {
           
        }

        private void OnClick()
        {
            
        }

        [Serializable]
        public class Settings
        {
            public string Id;
            public string Url;
            public Sprite Icon;
        }
    }
}
