/*
 * Opens the dublon chest window whenever AddSpecialItem fires with the uid "DublonStatic",
 * switching the screen state to Backpack first; other uids are ignored. Initialize and LateDispose
 * toggle the subscription through _isListen, so repeated calls neither subscribe twice nor
 * unsubscribe when not subscribed.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using LoadLevelManager.Signals;
using UnityEngine;
using Zenject;
using DG.Tweening;
using LootLockerTypes;
using Other;
using Survival.Signals;
using Survival.Windows;
using Things.Models;

namespace DropContainers01
{
    public class DublonChestOpenController : IInitializable, ILateDisposable
    {
        private readonly AddSpecialItem _addSpecialItem;
        
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _stateChange;
        
        /// <summary>
        /// True between Initialize and LateDispose.
        /// </summary>
        private bool _isListen = false;

        public DublonChestOpenController(AddSpecialItem addSpecialItem, ScreenStateChange stateChange,
            Transitions transitions)
        {
            _addSpecialItem = addSpecialItem;
            _transitions = transitions;
            _stateChange = stateChange;
        }
        
        private void OpenDublonContainer(string uid)
        {
            if (uid != "DublonStatic")
            {
                return;
            }

            _stateChange.Fire(ScreenState.Backpack);
            this._transitions.DublonChest.Fire();
        }

        public void Initialize()
        {
            if (_isListen) return;

            _addSpecialItem.Listen(OpenDublonContainer);
            _isListen = true;
        }
        public void LateDispose()
        {
            if (!_isListen) return;

            // Unlisten is skipped when the signal reports no listeners at all.
            if (_addSpecialItem.NumListeners > 0)
                _addSpecialItem.Unlisten(OpenDublonContainer);
            
            _isListen = false;
        }

        public class Transitions
        {
            public readonly OpenSignal<DublonChestOpenManager> DublonChest;

            /// <summary>
            /// Resolves the window-open signal once at construction.
            /// </summary>
            public Transitions(WindowsController window)
            {
                DublonChest = window.Window<DublonChestOpenManager>();
            }
        }
    }
}
