/*
 * Pools cell views under its own transform. Initialize sizes the display to a storage's length,
 * reusing inactive cells before creating new ones, and Refresh fills one cell by index.
 */
using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Item = Things.Models.Item;
using Description = Panels.Description.Scripts.Description;
using Containers;
using Acme.Helpers;

namespace DropContainers01.Panels
{
    public class UIDropContainerDisplay : MonoBehaviour
    {
        public readonly List<UIDropContainerCell> Cells = new List<UIDropContainerCell>();

        [SerializeField] private UIDropContainerCell _prefab;

        [Inject] private DiContainer _di;

        private Transform _container;

        public void Initialize(IStorage storage)
        {
            // Must be set before Create instantiates cells as its children.
            _container = transform;
            Build(storage.Length);
        }

        private void Build(int count)
        {
            foreach (var cell in Cells)
                cell.Deactivate();

            for (int i = 0; i < count; i++)
            {
                var cell = Get();
                cell.Clear();
                cell.Activate();
            }
        }

        private UIDropContainerCell Get()
        {
            // A cell counts as free when its GameObject is inactive; otherwise a new one is
            // instantiated.
            return Cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }

        private UIDropContainerCell Create()
        {
            var cell = Instantiate(_prefab, _container, false);
            // Runs Zenject injection on the new instance so its [Inject] fields are filled.
            _di.InjectGameObject(cell.gameObject);
            Cells.Add(cell);
            return cell;
        }
        
        public void Refresh(int number, Containers.Models.Cell cell, string name, Color color)
        {
            // Indexes Cells in creation order; number must be below Cells.Count or the indexer
            // throws.
            Cells[number].Set(cell, name, color);
        }
    }
}
