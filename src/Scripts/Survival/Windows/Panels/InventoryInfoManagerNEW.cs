/*
 * Drives the inventory info panel for the equipment and belt storages. Attach places the view
 * under a parent and hands it both storages; Listen registers them with the shared
 * SelectionManager, ties its changes to view refreshes, wires the view's click, drag, back and
 * rename inputs, and fills in the player's name and health; Unlisten undoes Listen. Attach must
 * come before Listen, and Listen and Unlisten should pair up, since each subscribes or
 * unsubscribes once.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class InventoryInfoManagerNEW : IBackpack
    {
        /// <summary>
        /// Bundles where the panel can lead: the change-name popup opener and the back signal.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<ChangeNamePopupManager> ChangeName;
            public readonly OnBack Back;

            public Transitions(WindowsController window, OnBack back)
            {
                ChangeName = window.Window<ChangeNamePopupManager>();
                Back = back;
            }
        }

        private readonly UIInventoryInfoPanelNEW _view;
        private readonly IStorage _equipment;
        private readonly IStorage _belt;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly PlayerManager _playerManager;
        private readonly PlayerStatus _status;
        private readonly Transitions _transitions;

        public InventoryInfoManagerNEW(UIInventoryInfoPanelNEW view, [Inject(Id = "equipment")] IStorage equipment,
            [Inject(Id = "belt")] IStorage belt, SelectionManager selection, UIDragItem dragItem,
            PlayerManager playerManager, PlayerStatus status, Transitions transitions)
        {
            _view = view;
            _equipment = equipment;
            _belt = belt;
            _selection = selection;
            _dragItem = dragItem;
            _playerManager = playerManager;
            _status = status;
            _transitions = transitions;
        }

        public string Uid => "InventoryInfoNEW";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _view.SetEquipment(_equipment);
            _view.SetBelt(_belt);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.Register(_equipment, _belt);
            _selection.Listen(_view.Refresh);
            // OnDrag receives the storage, so one handler serves both drag inputs; the click
            // handler and the change-name opener are likewise passed twice.
            _view.Listen(_selection.OnClick, OnDrag, _selection.OnClick, OnDrag, _transitions.Back.Fire,
                _transitions.ChangeName.Fire, _transitions.ChangeName.Fire, _dragItem);
            // Health is cast to int, so any fraction is dropped.
            _view.Set(_playerManager.GetPlayerJson().Name, (int)_status.Health.Value, (int)_status.Health.Maximum);
            _view.Refresh();
        }

        private void OnDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        public void Unlisten()
        {
            _selection.Unlisten(_view.Refresh);
            // The selection is cleared while both storages are still registered, before Unregister
            // removes them.
            _selection.Deselect();
            _selection.Unregister(_equipment, _belt);
            _view.Unlisten();
        }
    }
}
