/*
 * Drives the backpack inventory panel. It forwards cell clicks and drags to the shared
 * SelectionManager and highlights cells that can relieve a low hunger or thirst status. It also
 * marks which items are usable and sells extra backpack cells for dublons or a rewarded video. The
 * constructor subscribes to the inventory-next and level-unload signals and seeds the next size;
 * Listen and Unlisten form a pair that hooks and unhooks the view, selection and status signals. A
 * purchase runs through OnBuy or OnBuyVideo into Next, which resizes the backpack through
 * ContainersFactory, or NextWithRefresh, which also reprices the next step and redraws. _statusUid
 * is the status currently highlighted and is shared by Blink, ResetBlink and OnInventoryDrag.
 */
using System;
using Acme.Gui.Interfaces;
using Containers;
using Containers.Controllers;
using Survival.Controllers;
using Survival.Windows;
using DefaultNamespace;
using Dublons.Signals;
using Quests;
using Survival.Drag;
using DG.Tweening;
using UnityEngine;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using TemporalEffects.Signals;
using Things.Models;
using Zenject;

namespace Survival.Widgets
{
    public class DragInventoryManagerExtendable : IBackpack, IPanel
    {
        #region Transition

        /// <summary>
        /// Bundles the popup-opening signals and the back signal this manager fires; each popup
        /// signal is taken from the WindowsController once, at construction.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpace;
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;
            public readonly OpenSignal<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data> VideoOrDublons;
            public readonly OnBack Back;

            public Transitions(WindowsController window, OnBack back)
            {
                NotEnoughSpace = window.Window<NotEnoughSpacePopupManager, Action[]>();
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
                VideoOrDublons = window.Window<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data>();
                Back = back;
            }
        }

        #endregion

        #region Fields

        private readonly UIInventoryPanelExtendable _view;
        private readonly IStorage _inventory;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly Signals.LowStatusSignal _lowStatus;
        private readonly Signals.Consume _onConsume;
        private readonly ExtendableBackpackSettings _settings;
        private readonly ContainersFactory _containersFactory;
        private readonly Transitions _transitions;
        private readonly Signals.InventoryNext _inventoryNext;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        private readonly DublonSignals _dublonSignals;
        private readonly TutorialManager _tutorialManager;
        private readonly AdvertiseShow _advertiseShow;
        /// <summary>
        /// Uid of the low status whose matching cells are highlighted; string.Empty means no
        /// highlight is active.
        /// </summary>
        private string _statusUid;

        /// <summary>
        /// Cell count and dublon price of the next backpack upgrade, filled by RefreshNext from the
        /// settings; the sign of the cost picks the button state, and its absolute value is what
        /// gets charged.
        /// </summary>
        private int _nextSize;
        private int _nextCost;

        #endregion

        #region Properties

        public string Uid
        {
            get { return "DragInventoryExtendable"; }
        }

        public IStorage Inventory
        {
            get { return _inventory; }
        }

        #endregion

        #region Constructors

        public DragInventoryManagerExtendable(UIInventoryPanelExtendable view,
            [Inject(Id = "backpack")] IStorage inventory, SelectionManager selection,
            UIDragItem dragItem, Signals.LowStatusSignal lowStatus,
            Signals.Consume onConsume, ContainersFactory containersFactory, Transitions transitions,
            Signals.InventoryNext inventoryNext, LoadLevelManager.Signals.UnloadLevel unloadLevel,
            DublonSignals dublonSignals, TutorialManager tutorialManager,
            AdvertiseShow advertiseShow, ExtendableBackpackSettings setting)
        {
            _view = view;
            _inventory = inventory;
            _selection = selection;
            _dragItem = dragItem;
            _lowStatus = lowStatus;
            _onConsume = onConsume;
            _settings = setting;
            _containersFactory = containersFactory;
            _transitions = transitions;
            _inventoryNext = inventoryNext;
            _unloadLevel = unloadLevel;
            _dublonSignals = dublonSignals;
            _tutorialManager = tutorialManager;
            _advertiseShow = advertiseShow;
            // Seeds _nextSize so that an inventory-next signal arriving before the first Listen
            // still resizes to a computed size; _nextCost stays 0 until RefreshNext runs.
            _nextSize = _settings.NextSize("Backpack", _inventory.Cells.Length);
            _view.SetInventory(_inventory);
            _statusUid = String.Empty;

            // These two subscriptions last for the whole level rather than between Listen and
            // Unlisten; OnUnloadLevel removes both, including its own.
            _inventoryNext.Listen(Next);
            _unloadLevel.Listen(OnUnloadLevel);
        }
        #endregion

        #region Public Methods

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        private void OnUnloadLevel()
        {
            _inventoryNext.Unlisten(Next);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        /// <summary>
        /// Turns highlighting off on every cell, but only while a status is highlighted, then
        /// clears the status so later drags stop re-applying it.
        /// </summary>
        public void ResetBlink()
        {
            if (_statusUid == string.Empty)
            {
                return;
            }

            for (int i = 0; i < _inventory.Cells.Length; i++)
            {
                _view.SetBlink(false, i);
            }

            _statusUid = string.Empty;
        }

        /// <summary>
        /// Marks each occupied cell available only if its item is in things, compared by reference;
        /// empty cells are left untouched. An empty array makes every occupied cell unavailable.
        /// </summary>
        public void SetAvailableItems(Item[] things)
        {
            for (int i = 0; i < _inventory.Cells.Length; i++)
            {
                if (_inventory.Cells[i].Thing != null)
                {
                    bool available = false;
                    for (int j = 0; j < things.Length; j++)
                    {
                        if (_inventory.Cells[i].Thing == things[j])
                        {
                            available = true;
                            break;
                        }
                    }

                    _inventory.Cells[i].SetAvailable(available);
                }
            }

            Refresh();
        }

        /// <summary>
        /// Makes every cell available again, empty ones included; unlike SetAvailableItems it does
        /// not redraw the view.
        /// </summary>
        public void ResetAvailable()
        {
            for (int i = 0; i < _inventory.Cells.Length; i++)
            {
                _inventory.Cells[i].SetAvailable(true);
            }
        }

        /// <summary>
        /// Handler for LowStatusSignal; cond is not read. "Hunger" highlights cells holding food
        /// with a positive Hunger consume value, and "Thirst" highlights cells holding water with a
        /// positive Thirst value; every other cell is turned off. Any other uid is stored but
        /// changes no highlight.
        /// </summary>
        private void Blink(bool cond, string statusUid)
        {
            // An empty uid keeps both the current highlight and _statusUid as they are.
            if (statusUid == string.Empty)
            {
                return;
            }

            _statusUid = statusUid;

            if (_statusUid == "Hunger")
            {
                for (int i = 0; i < _inventory.Cells.Length; i++)
                {
                    if (_inventory.Cells[i].Thing != null &&
                        _inventory.Cells[i].Thing.Kind == Things.Enums.ThingClass.Food &&
                        _inventory.Cells[i].Thing.OnConsume.Hunger > 0)
                    {
                        _view.SetBlink(true, i);
                    }
                    else
                    {
                        _view.SetBlink(false, i);
                    }
                }
            }

            if (_statusUid == "Thirst")
            {
                for (int i = 0; i < _inventory.Cells.Length; i++)
                {
                    if (_inventory.Cells[i].Thing != null && _inventory.Cells[i].Thing.Kind == Things.Enums.ThingClass.Water &&
                        _inventory.Cells[i].Thing.OnConsume.Thirst > 0)
                    {
                        _view.SetBlink(true, i);
                    }
                    else
                    {
                        _view.SetBlink(false, i);
                    }
                }
            }
        }

        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// Registers the backpack with the selection manager, wires the view's click, drag, buy and
        /// video-buy callbacks, and subscribes to the status and consume signals; it then updates
        /// the upgrade button, redraws and clears any selection.
        /// </summary>
        public void Listen()
        {
            _selection.Register(new IStorage[] {_inventory});
            _selection.Listen(Refresh);
            _view.Listen(OnInventoryClick, OnInventoryDrag, OnBuy, OnBuyVideo, _dragItem);
            _lowStatus.Listen(Blink);
            _onConsume.Listen(OnConsume);
            RefreshNext();
            Refresh();
            _selection.Deselect();
        }

        /// <summary>
        /// Reverses Listen; the inventory-next and unload-level subscriptions made in the
        /// constructor stay in place.
        /// </summary>
        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unregister(new IStorage[] {_inventory});
            _view.Unlisten();
            _lowStatus.Unlisten(Blink);
            _onConsume.Unlisten(OnConsume);
        }

        /// <summary>
        /// Updates the upgrade button from the "Backpack" settings. At or above the maximum size
        /// the button is hidden and _nextSize and _nextCost keep their old values. Otherwise Next
        /// fills in the size and cost of the following step: for example, a cost of -5 selects the
        /// other button state, 5 shows the buy button, and the view then shows the cost.
        /// </summary>
        private void RefreshNext()
        {
            if (_view == null)
                return;
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.SetButtonVisible(false, false, 80);
                return;
            }

            _settings.Next("Backpack", _inventory.Cells.Length, out _nextSize, out _nextCost);

            if (_nextCost < 0)
            {
                _view.SetButtonVisible(false, true, 80);
            }
            else
            {
                _view.SetButtonVisible(true, false, 80);
            }

            _view.Refresh(_nextCost, _inventory);
        }

        /// <summary>
        /// In the tutorial the dublons are charged at once, and success resizes and redraws.
        /// Otherwise the delayed subtraction receives OnEnoughDublons and Next as its two
        /// callbacks. Mathf.Abs keeps the charge positive even when the step is priced negatively.
        /// </summary>
        private void OnBuy()
        {
            if (_tutorialManager.IsTutorialIIsland())
                _dublonSignals.DublonSubtract.Fire(Mathf.Abs(_nextCost), NextWithRefresh, null, "backpack_extension");
            else
                _dublonSignals.DublonDelayedSubtract.Fire(Mathf.Abs(_nextCost), OnEnoughDublons, Next, "backpack_extension");
        }

        /// <summary>
        /// Opens the video-or-dublons popup for the current step. Paying with dublons charges the
        /// absolute cost and on success resizes and redraws; success and failure both close the
        /// popup with Back. Choosing video starts the video and closes the popup at once, without
        /// waiting for the video to end.
        /// </summary>
        public void OnBuyVideo()
        {
            VideoOrDublonsPopupManager.Data data = new VideoOrDublonsPopupManager.Data()
            {
                OnDublons = () => _dublonSignals.DublonSubtract.Fire(Mathf.Abs(_nextCost),
                    () =>
                    {
                        NextWithRefresh();
                        _transitions.Back.Fire();
                    },
                    () =>
                    {
                        _transitions.Back.Fire();
                    },
                    "backpack_extension"
                ),
                OnVideo = () =>
                {
                    OnYes();
                    _transitions.Back.Fire();
                },
                DublonsCost = Mathf.Abs(_nextCost),
                Uid = "NotEnoughSpace"
            };
            _transitions.VideoOrDublons.Fire(data);
        }

        private void OnVideo()
        {
            var data = new YesNoPopupManager.Data
            {
                OnYes = OnYes,
                Uid = "CellVideo",
                YesAfter = false
            };
            _transitions.YesNoPopup.Fire(data);
        }

        /// <summary>
        /// Starts a video through the SDK, with WatchVideo as the callback, which reports the
        /// result as a success.
        /// </summary>
        private void OnYes()
        {
            CytarenSdk.PlayVideo(WatchVideo);
        }

        private void WatchVideo()
        {
            OnVideoSucces(Advertising.Enums.Result.Success);
        }

        private void OnVideoSucces(Advertising.Enums.Result result)
        {
            if (result == Advertising.Enums.Result.Success)
                NextWithRefresh();
        }

        /// <summary>
        /// Opens the not-enough-space popup with onNext as its only action.
        /// </summary>
        private void OnEnoughDublons(Action onNext)
        {
            _transitions.NotEnoughSpace.Fire(new[] {onNext});
        }

        /// <summary>
        /// Resizes the backpack to the precomputed _nextSize and rebinds the view to the storage.
        /// It does not recompute the next step, so two calls without RefreshNext in between resize
        /// to the same size.
        /// </summary>
        private void Next()
        {
            _containersFactory.ResizeBackpack(_nextSize);
            if (_view == null)
                return;
            _view.SetInventory(_inventory);
        }

        private void NextWithRefresh()
        {
            Next();
            RefreshNext();
            Refresh();
        }

        /// <summary>
        /// Consuming any item ends the status highlight.
        /// </summary>
        private void OnConsume(Item item)
        {
            ResetBlink();
        }

        private void OnInventoryClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        /// <summary>
        /// After a drag moves items between cells, the active status highlight is recomputed so it
        /// follows the items to their new cells.
        /// </summary>
        private void OnInventoryDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
            if (_statusUid != string.Empty)
            {
                Blink(true, _statusUid);
            }
        }

        public void Refresh()
        {
            _view.Refresh();
        }

        #endregion
    }
}
