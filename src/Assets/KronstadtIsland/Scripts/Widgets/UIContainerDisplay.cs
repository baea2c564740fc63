/*
 * Displays a storage as a grid of item cells built from a prefab. Initialize builds one active
 * cell per storage slot, reusing inactive pooled cells before instantiating and injecting new
 * ones. Refresh then copies each slot's item and selection state into the cell at the same index,
 * and Listen wires cell clicks by index.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
	public class UIContainerDisplay : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// A pool that keeps every created cell, active or not, and only grows.
		/// </summary>
		public readonly List<UIItemCell> _cells = new List<UIItemCell>();

		[SerializeField] private UIItemCell _prefab;
        private Containers.IStorage _storage;
        [Inject] private DiContainer _di;
        private Transform _container;

		#endregion

		#region Public Methods

		public void Initialize(Containers.IStorage storage)
		{
			_storage = storage;
			_container = transform;
			Build(storage.Length);
		}

		/// <summary>
		/// Every cell is deactivated first, then count cells are reactivated and cleared; for
		/// example, shrinking from 10 to 6 leaves 4 inactive cells pooled, and growing back reuses
		/// them before creating more.
		/// </summary>
		private void Build(int count)
		{
            foreach (var cell in _cells)
			{
                Acme.Helpers.GameObjectHelpers.Deactivate(cell);
			}

			for (int i = 0; i < count; i++)
			{
                var cell = Get();
				cell.Clear();
                Acme.Helpers.GameObjectHelpers.Activate(cell);
			}
		}

		private UIItemCell Get()
		{
			// Reuses the first inactive cell in list order; a new one is made only when all are
			// active.
			return _cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
		}

		private UIItemCell Create()
		{
			UIItemCell cell = Instantiate(_prefab, _container, false).GetComponent<UIItemCell>();
            // Injection lets Zenject fill the new cell's [Inject] members.
            _di.InjectGameObject(cell.gameObject);
            _cells.Add(cell);
            
			return cell;
		}

	    public void Refresh()
	    {
	        for (int i = 0; i < _storage.Cells.Length; i++)
	        {
	            var cell = _storage.Cells[i];
	            var display = _cells[i];
	            if (display == null)
	                continue;
	            if (cell.Thing == null)
	            {
	                display.Clear();
	                display.Deselect();
	            }
	            else
	            {
	                display.Set(cell);
	                if (cell.Selected)
	                    display.Select();
	                else
	                    display.Deselect();
	            }
	        }
	    }

	    /// <summary>
	    /// Passes every pooled cell its list index, inactive ones included.
	    /// </summary>
	    public void Listen(Action<int> onClick)
	    {
	        for (int i = 0; i < _cells.Count; i++)
	        {
	            _cells[i].Listen(i, onClick);
	        }
	    }

	    public void Unlisten()
	    {
	        foreach (var cell in _cells)
	        {
	            cell.Unlisten();
	        }
	    }

	    #endregion
    }
}
