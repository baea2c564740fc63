/*
 * A popup that shows what swimming to an island costs. Callers push in a cost model (water, food
 * and travel time in seconds), an icon, a header and the list of trophy items. Each setter writes
 * straight into the serialized UI fields.
 */
using Acme.Localization.Controllers;
using Acme.Utils;
using Other.UISupport;
using Spreadsheets;
using Survival.Controllers;
using Survival.Islands.Data;
using Survival.Map.Locations;
using Survival.Views.UIView;
using Survival.Widgets.UI.Controll;
using Survival.Widgets.UI.Usefull;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Survival.Islands.View.Windows.View {
    public class SwimToIslandWindow : UIPopupWindow1Button {
        
        [Inject]
        private LocalizationManager _localization;
        
        [Inject]
        private GameTimer _gameTimer;
        
        #region SerializeFields

        [SerializeField]
        private Text _description;

        [SerializeField]
        private Text _time;

        [SerializeField]
        private Text _water;

        [SerializeField]
        private Text _food;

        [SerializeField]
        private Image _icon;

        [Header("Кнопки")]
        [SerializeField]
        private GameObject _buttonSwim;

        [SerializeField]
        private UIUpgradableResultSlot[] _trophies;

        #endregion

        private int _timerId;

        public void SetCost(IslandRequiredModel.CostModel cost) {
            _water.text = cost.Water.ToString();
            _food.text = cost.Food.ToString();
            SetTime(cost.Time);
        }

        /// <summary>
        /// Formats a number of seconds as hh:mm:ss. For example, 3725 gives 1 hour, 2 minutes and 5
        /// seconds, shown as "01:02:05". Hours do not wrap at 24, so 90000 gives "25:00:00".
        /// </summary>
        private void SetTime(int second) {
            var hour = second / 3600;
            var minutes = second % 3600 / 60;
            var secondsResult = second % 60;
            _time.text = $"{hour:d2}:{minutes:d2}:{secondsResult:d2}";
        }

        public void SetIcon(string sprite) {
            UISupport.SetSprite(_icon, sprite);
        }

        public void SetHeader(string text) {
            // The header is always shown in upper case.
            _description.text = text.ToUpper();
        }

        /// <summary>
        /// Trophy slots past the number of items are hidden, and items past the number of slots are
        /// not shown. For example, 3 slots and 2 items show the first two slots and hide the third.
        /// </summary>
        public void SetTrophies(Item[] items) {
            for (var i = 0; i < _trophies.Length; i++) {
                if (i < items.Length) {
                    _trophies[i].gameObject.SetActive(true);
                    _trophies[i].Set(items[i]);
                }
                else {
                    _trophies[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
