/*
 * Offers a chest of dublons that the player opens by watching a rewarded video. The reward is a
 * fixed three dublons, shown in the view on each Listen. When the "box" video succeeds, the drop
 * container is removed through its signal and the dublons are added straight to the saved player
 * data. The HUD then shows the gain with a chest icon and the localized name, statistics are
 * recorded, the screen state is reset and the current container is destroyed. Whatever the video
 * result, the window then steps back, so a failed or skipped video closes it with nothing granted.
 */
using Acme.Analytics;
using Advertising.Enums;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using DefaultNamespace;
using DropContainers01;
using Installers;
using ItemsPurchase;
using ItemsPurchase.Signals01;
using DG.Tweening;
using Containers.Controllers;
using Containers.Models;
using Dublons.Signals;
using Statistics.Signals;
using Survival.Signals;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Survival.Views.UIView;
using Survival01;
using Acme.Localization;
using Acme.Localization.Controllers;
using Save;
using Survival.Helpers;

namespace Survival.Windows
{
   
    public class DublonChestOpenManager : AbstractWindowManager
    {
        /// <summary>
        /// Holds only the back transition; the windows controller argument is not kept.
        /// </summary>
        public class Transitions
        {
            public readonly OnBack Back;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
            }
        }

       
        private readonly UIDublonChestOpenView                      _view;
        private readonly Transitions                             _transitions;
        private readonly AdvertiseShow                           _advertise;
         private readonly StatisticsInc                           _statisticsInc;
        private readonly ScreenStateChange                       _stateChange;
        private readonly StatisticsAdd                           _statisticsAdd;
        private readonly SaveGameManager                         _saveGame;
        private readonly UIHudControlsPanel      _uiHud;
        private readonly LocalizationManager _localization;
        private readonly DropContainerManager _containerManager;
        private readonly RemoveDropContainer _removeDropContainer;
        private           bool                                   _isAdvEnable;
        /// <summary>
        /// Dublons granted per successful video; set once in the constructor and not changed
        /// anywhere in the class.
        /// </summary>
        private           int                                    _value;

        public DublonChestOpenManager(UIDublonChestOpenView                      view,
                                  AdvertiseShow                          advertise,
                                  StatisticsInc                          statisticsInc,
                                  ScreenStateChange                      stateChange,
                                  StatisticsAdd statisticsAdd,
                                  SaveGameManager saveGame,
                                  UIHudControlsPanel uiHud,
                                  LocalizationManager localization,
                                  DropContainerManager containerManager,
                                  RemoveDropContainer removeDropContainer,
                                  Transitions                             transitions)
            : base(view)
        {
            _view          = view;
            _transitions   = transitions;
            _advertise     = advertise;
            _statisticsInc = statisticsInc;
            _stateChange   = stateChange;
            _statisticsAdd = statisticsAdd;
            _saveGame      = saveGame;
            _uiHud = uiHud;
            _localization = localization;
            _containerManager = containerManager;
            _removeDropContainer = removeDropContainer;
            
            _value         = 3;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnVideo);
            string dublonValue = _value.ToString();
            _view.SetText(dublonValue.ToUpper());
        }

        private void OnClose()
        {
            _transitions.Back.Fire();
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("box", OnComplete, null);
        }

        private void OnComplete(Result advertiseResult)
        {
            if (advertiseResult == Result.Success)
            {
                _removeDropContainer.Fire();
                // The balance is changed directly on the save's player object, not through a
                // dublon signal.
                _saveGame.GetPlayer().Dublon += _value;
                // The HUD text is "+", the amount, a space and the localized dublon name, e.g. "+3
                // " followed by that name.
                _uiHud.ShowItemGet(new ItemAdd(Other.UISupport.UISupport.GetSprite("coins_chest_01"),string.Format("+{0} {1}", _value, _localization.Get("Dublon","Name"))));
                // The collected-dublon statistic grows by the amount, while the loot counter grows
                // by one.
                _statisticsAdd.Fire($"player.collected.dublon", _value);
                _statisticsInc.Fire($"player.loot.Dublons");
                _stateChange.Fire(ScreenState.None);
                _containerManager.DestroyCurrent();
            }

            // Runs for every result, so the window always closes after the video callback.
            OnClose();
        }

       
    }
}
