/*
 * Drives a manufacture station panel for the station that is current at Attach. Listen registers
 * the station's input and output storages with the selection manager, wires the view's recipe
 * list, collect button and containers, and opens the craft window for the station's recipe;
 * Unlisten undoes these registrations and the wiring. Step sends the view the remaining time and
 * percentage while the recipe is actual. IsPaused is true with no station or an inactive view.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows.Panels.ManufactureStation
{
    public class ManufactureManager : IBackpack, IStepable
    {
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
            }
        }

        private readonly UIManufacturePanel _view;
        private readonly StationManager _stationManager;
        private readonly SelectionManager _selection;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;

        /// <summary>
        /// Set from the station manager in Attach; Listen, Unlisten and Step use it without a null
        /// check, so Attach must come first.
        /// </summary>
        private StationInstance _instance;

        public ManufactureManager(UIManufacturePanel view, StationManager stationManager, SelectionManager selection, StackContainer container,
            UIDragItem dragItem, LocalizationManager localization, Transitions transitions)
        {
            _view = view;
            _stationManager = stationManager;
            _selection = selection;
            _container = container;
            _dragItem = dragItem;
            _localization = localization;
            _transitions = transitions;
        }

        public virtual string Uid => "Manufacture";

        public bool IsPaused => _instance == null || !_view.gameObject.activeInHierarchy;

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.Listen(Refresh);
            _selection.Register(new [] { _instance.StorageInput });
            _selection.Register(new [] { _instance.StorageOutput });

            var title = _localization.Get("Station.Manufacture", _instance.Name);
            _view.Listen(title, _container.Storage, _instance.Recipes, _view.OpenRecipiesPanel, () => { }, OnCollect, OnRecipeSelect, _dragItem);
            _view.ContainerListen(_selection.OnClick, (index, storage) => _selection.OnDrag(index, storage), _instance.StorageInput);
            // The output container gets null click and drag handlers; collecting is what empties
            // it.
            _view.ContainerListen(null, null, _instance.StorageOutput);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            _selection.Refresh();
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unregister(new [] { _instance.StorageInput });
            _selection.Unregister(new [] { _instance.StorageOutput });

            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        public void Step()
        {
            // Nothing is drawn while the recipe isn't actual, so the view keeps its last values.
            var manufacture = _instance.Manufacture;
            if (manufacture.RecipeIsActual())
            {
                _view.Set(manufacture.Estimaged, manufacture.Percentage);
            }
        }

        private void OnRecipeSelect(int index)
        {
            // Changing the recipe reopens the craft window for the recipe the station now holds.
            _instance.SetRecipe(index);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);
        }

        private void OnCollect()
        {
            foreach (var cell in _instance.StorageOutput.Cells)
            {
                if (cell.Thing == null)
                {
                    continue;
                }

                // The result of Put is taken as the part left over: with 10 in the cell and 3
                // returned, 7 are removed from the cell and 3 stay.
                var left = _container.Put(cell.Thing.Uid, cell.Quantity);
                cell.Remove(cell.Quantity - left);
                // Any leftover raises one alert and stops the loop, leaving later cells untouched.
                if (left > 0)
                {
                    _transitions.Alert.Fire("NotEnoughSpace");
                    break;
                }
            }

            // Fires the output storage once after all moves, then redraws both storages and the
            // panel.
            _instance.StorageOutput.Fire();
            Refresh();
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);
            _view.Refresh();
        }
    }
}
