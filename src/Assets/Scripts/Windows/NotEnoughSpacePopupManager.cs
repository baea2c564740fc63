/*
 * Popup that offers to enlarge the backpack storage when it runs out of room. Open must supply the
 * callbacks before the popup can close, and Show computes the next size and cost from
 * ExtendableBackpackSettings. The player can pay with dublons directly, watch a video, or pick
 * between the two in a chooser popup. Every successful path ends in OnEnoughDublons, which grows
 * the inventory, runs the extend callback and goes back. Closing instead goes back and runs the
 * decline callback.
 */
namespace Survival.Windows
{
    using UnityEngine;
    using Acme.Gui.Abstractions;
    using Acme.Gui.Controllers;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Survival.Views.UIView;
    using Containers;
    using Containers.Models;
    using Acme.Localization.Controllers;
    using Survival.Drag;
    using Survival.Signals;
    using Zenject;
    using Dublons.Signals;
    using DefaultNamespace;
    using Advertising.Enums;
	using UnityEngine.SceneManagement;


    public class NotEnoughSpacePopupManager : AbstractWindowManager, IOpen<System.Action[]>, IPopUp
    {
        private readonly UINotEnoughSpacePopup _view;
        private readonly IStorage _inventory;

        private readonly ExtendableBackpackSettings _settings;
        private readonly InventoryNext _inventoryNext;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private readonly AdvertiseShow _advertiseShow;
        private readonly DublonSignals _dublonSignals;

        /// <summary>
        /// RefreshNext sets these only while the backpack is below its maximum size; when it is
        /// full they keep their previous values.
        /// </summary>
        private int _nextCost;
        private int _nextSize;
        /// <summary>
        /// Both callbacks are supplied by Open. _onExtend runs after a successful extension, and
        /// _onNotExtend runs when the popup is closed.
        /// </summary>
        private System.Action _onExtend;
        private System.Action _onNotExtend;


        public NotEnoughSpacePopupManager(UINotEnoughSpacePopup view, [Inject(Id = "backpack")] IStorage inventory, ExtendableBackpackSettings settings, InventoryNext inventoryNext, LocalizationManager localization, Transitions transitions, AdvertiseShow advertiseShow, DublonSignals dublonSignals) : base(view)
        {
            _view = view;
            _localization = localization;
            _inventory = inventory;
            _settings = settings;
            _inventoryNext = inventoryNext;
            _dublonSignals = dublonSignals;
            _transitions = transitions;
            _advertiseShow = advertiseShow;
        }

        public override void Listen()
        {
            // Three of the view's callbacks all map to OnClose; the positions must match the
            // parameter order of the view's Listen.
            _view.Listen(OnClose, OnClose, OnExtend, OnClose,
            OnBuyVideo, OnBuyVideoOrDublons);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public override void Show()
        {
            string description;
            // RefreshNext has to run before Refresh so the view receives the freshly computed
            // _nextCost.
            RefreshNext(out description);
            _view.Refresh(description, _nextCost);
            base.Show();
        }

        private void OnClose()
        {
            _transitions.Back.Fire();
            // Back fires first, and the caller's decline callback runs after it.
            _onNotExtend();
        }

        private void OnBuyVideoOrDublons()
        {
            // The chooser gets the absolute cost, so a cost of -30 still subtracts 30 dublons. If
            // the subtraction succeeds, the backpack extends; if it fails, the popup only goes
            // back.
            var videoOrDublonsPopupValue = new VideoOrDublonsPopupManager.Data()
            {
                OnDublons = delegate ()
                {
                    _dublonSignals.DublonSubtract.Fire(Mathf.Abs(_nextCost), () =>
                    {
                        OnEnoughDublons();
                    },
                    () =>
                    {
                        _transitions.Back.Fire();
                    },
                    "backpack_extension");
                },
                OnVideo = delegate ()
                {
                    OnYes();
                },
                DublonsCost = Mathf.Abs(_nextCost),
                Uid = "NotEnoughSpace"
            };
            // This popup is closed before the chooser opens, so the chooser's callbacks run with
            // this popup already dismissed.
            _transitions.Back.Fire();
            _transitions.VideoOrDublons.Fire(videoOrDublonsPopupValue);
        }

        private void OnBuyVideo()
        {
            var yesNoValue = new YesNoPopupManager.Data()
            {
                OnYes = OnYes,
                Uid = "CellVideo"
            };
            _transitions.YesNoPopup.Fire(yesNoValue);
        }

        private void OnYes()
        {
            // WatchVideo always reports Result.Success, so any completed video call extends the
            // backpack.
            CytarenSdk.PlayVideo(WatchVideo);
        }

        private void WatchVideo()
        {
            OnVideoSucces(Result.Success);
        }

        private void OnVideoSucces(Result result)
        {
            if (result == Result.Success)
            {
                OnEnoughDublons();
            }
        }

        private void OnExtend()
        {
            // This direct path passes _nextCost without Abs and gives no failure callback.
            _dublonSignals.DublonSubtract.Fire(_nextCost, OnEnoughDublons, null, "backpack_extension");
        }

        private void OnEnoughDublons()
        {
			// In the scene with build index 1, the concrete Storage is resized to _nextSize, which
			// requires the injected "backpack" storage to be a Storage. Other scenes delegate to
			// the InventoryNext signal instead.
			var x = SceneManager.GetActiveScene().buildIndex;
			if (x == 1)
			{
				((Storage)_inventory).Resize(_nextSize);
			}
			else
			{
				_inventoryNext.Fire();
			}
            _onExtend();
            _transitions.Back.Fire();
        }

        public void Open(System.Action[] values)
        {
            // values[0] is required. A missing or null second entry is replaced with a no-op so
            // OnClose can call it unconditionally; for example, Open(new[] { onExtend }) declines
            // silently.
            _onExtend = values[0];
            if (values.Length < 2 || values[1] == null)
            {
                _onNotExtend = (() => { });
            }
            else
            {
                _onNotExtend = values[1];
            }
        }

        private void RefreshNext(out string description)
        {
            // The backpack counts as full once its cell count reaches MaxSize("Backpack"). The
            // view then switches to its full mode and no next tier is computed.
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.InventoryFull(true);
                description = _localization.Get("Popups.NotEnoughSpace.Description");
            }
            else
            {
                _view.InventoryFull(false);
                description = _localization.Get("Popups.NotEnoughSpaceEx.Description");
                var was = _inventory.Cells.Length;
                // Next returns the size and cost of the tier that follows the current cell count.
                _settings.Next("Backpack", _inventory.Cells.Length, out _nextSize, out _nextCost);
                var diff = _nextSize - was;
            }
        }
            
        /// <summary>
        /// Groups the back signal with the open signals for the yes/no popup and the
        /// video-or-dublons popup.
        /// </summary>
        public class Transitions
        {
            public OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;
            public OpenSignal<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data> VideoOrDublons;
            public OnBack Back;

            public Transitions(WindowsController window, OnBack back)
            {
                Back = back;
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
                VideoOrDublons = window.Window<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data>();
            }
        }
    }
}
