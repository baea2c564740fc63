/*
 * Drives a SelectionManager through UIDragItemCell views the way a player's drags and taps would,
 * over a two-cell backpack and a one-cell chest holding wood and rope that stack to 5. The
 * constructor registers both storages, builds one view per cell wired to the manager's click and
 * drag handlers, and maps each cell to its view so Drag can find both the source and the drop
 * target. Each drag sets the source view, then presses, begins and ends on it; the shared drag
 * item shows only between the begin and the end. The single test checks stacking, swapping, a
 * refusing filter and a tap that moves.
 */
using System.Collections.Generic;
using Containers;
using Containers.Models;
using Survival.Controllers;
using Survival.Widgets;
using Survival.Widgets.UI.Cells_Controllers;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Gui
{
    public class InventoryDragTests
    {
        private readonly Item _wood = new Item { Uid = "Wood", Icon = "wood", StackSize = 5 };
        private readonly Item _rope = new Item { Uid = "Rope", Icon = "rope", StackSize = 5 };
        private readonly Storage _backpack = new Storage(new Storage.Settings { Uid = "Backpack", Size = 2 });
        private readonly Storage _chest = new Storage(new Storage.Settings { Uid = "Chest", Size = 1 });
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly Dictionary<Cell, UIDragItemCell> _views = new Dictionary<Cell, UIDragItemCell>();

        public InventoryDragTests()
        {
            Engine.Reset();
            var items = ScriptableObject.CreateInstance<Items>();
            items.List.AddRange(new[] { _wood, _rope });
            _selection = new SelectionManager(items, null);
            _selection.Register(_backpack);
            _selection.Register(new IStorage[] { _chest });
            _dragItem = Make<UIDragItem>();
            foreach (var storage in new IStorage[] { _backpack, _chest })
                for (var i = 0; i < storage.Length; i++)
                {
                    var view = Make<UIDragItemCell>();
                    // Each view gets its cell index, the manager's click and drag handlers, the
                    // shared drag item and its own storage.
                    view.Listen(i, _selection.OnClick, (index, s) => _selection.OnDrag(index, s), _dragItem, storage);
                    _views[storage.Cells[i]] = view;
                }
        }

        /// <summary>
        /// The object stays inactive while Engine.Fill sets the component's fields, so they are in
        /// place before activation runs its Awake and OnEnable.
        /// </summary>
        private static T Make<T>() where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var component = go.AddComponent<T>();
            Engine.Fill(component);
            go.SetActive(true);
            return component;
        }

        // As a player drags a cell of the inventory onto another.
        private void Drag(Cell from, Cell to)
        {
            // Binds the view to what the source cell holds now, before the drag starts.
            _views[from].Set(from);
            _views[from].OnPointerDown(new PointerEventData(null));
            _views[from].OnBeginDrag(new PointerEventData(null));
            Assert.True(_dragItem.gameObject.activeSelf);
            // The drop target is given by pointerEnter: the target cell view's object.
            _views[from].OnEndDrag(new PointerEventData(null) { pointerEnter = _views[to].gameObject });
            Assert.False(_dragItem.gameObject.activeSelf);
        }

        [Fact]
        public void DraggingACellStacksIntoItsKindSwapsWithAnotherAndAFilterRefusesIt()
        {
            var refreshes = 0;
            _selection.Listen(() => refreshes++);
            _backpack.Cells[0].Set(_wood, 3);
            _backpack.Cells[1].Set(_wood, 4);
            _chest.Cells[0].Set(_rope, 1);

            // 3 wood onto 4 wood: the target fills to its stack size of 5, and the remaining 2
            // stay in the source (3 + 4 = 7).
            Drag(_backpack.Cells[0], _backpack.Cells[1]);
            Assert.Equal(5, _backpack.Cells[1].Quantity);
            Assert.Equal(2, _backpack.Cells[0].Quantity);
            Assert.Null(_selection.Selected);
            Assert.True(refreshes > 0);

            // Wood onto rope: different kinds swap their cells.
            Drag(_backpack.Cells[1], _chest.Cells[0]);
            Assert.Same(_wood, _chest.Cells[0].Thing);
            Assert.Equal(5, _chest.Cells[0].Quantity);
            Assert.Same(_rope, _backpack.Cells[1].Thing);

            // The filter refuses every target in the chest, so both cells keep what they held and
            // the source stays selected.
            _selection.Filter((cell, index, target) => target.Storage != _chest);
            Drag(_backpack.Cells[0], _chest.Cells[0]);
            Assert.Equal(2, _backpack.Cells[0].Quantity);
            Assert.Equal(5, _chest.Cells[0].Quantity);
            Assert.Same(_backpack.Cells[0], _selection.Selected);
            Assert.Equal("Backpack", _selection.SelectedContainer.Storage.Uid);

            // a tap on an empty cell moves the selected thing there
            _backpack.Cells[1].Reset();
            // The refused drag left cell 0 selected, so tapping the emptied cell 1 moves its 2
            // wood there.
            _selection.OnClick(1, _backpack);
            Assert.Same(_wood, _backpack.Cells[1].Thing);
            Assert.True(_backpack.Cells[0].IsEmpty());
        }
    }
}
