/*
 * Popup view for island requirements. It shows the description in upper case and the icon by
 * sprite name. It keeps a list of requirement cells cloned from a prefab under a container, so
 * ClearCells can destroy all of them before a new set is built.
 */
using System.Collections.Generic;
using DefaultNamespace.Survival.Islands.View.Windows.View;
using ModestTree;
using Other.UISupport;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Islands.View.Windows.View
{
    public class IslandConditionsView : UIPopupWindow1Button
    {
        [SerializeField] private Text _description;
        [SerializeField] private Image _icon;
        [SerializeField] private Transform _placeForCells;
        [SerializeField] private IslandConditionCell _cellPrefab;
        
        /// <summary>
        /// Holds every cell made by CreateCell; ClearCells destroys their objects and empties the
        /// list.
        /// </summary>
        private List<IslandConditionCell> _cells = new List<IslandConditionCell>();

        public void SetIcon(string sprite)
        {
            Debug.Log("set sprite " + sprite);
            _icon.SetSprite(sprite);
        }

        public void SetTextDescription(string text)
        {
            _description.text = text.ToUpper();
        }

        public void ClearCells()
        {
            if (!_cells.IsEmpty())
            {
                foreach (var cell in _cells)
                {
                    Destroy(cell.gameObject);
                }

                _cells.Clear();
            }
        }

        public void CreateCell(string sprite, string description, int amount)
        {
            Debug.Log("sprite=" + sprite);
            Debug.Log("descr=" + description);
            Debug.Log("amount=" + amount);
            // Passing false for worldPositionStays makes the clone take the container's local
            // layout space.
            var cell = Instantiate(_cellPrefab, _placeForCells, false);
            cell.Image.SetSprite(sprite);
            cell.Description.text = description;
            cell.Amount.text = amount.ToString();
            // Activated explicitly, so the clone shows even if the prefab template is kept
            // inactive.
            cell.gameObject.SetActive(true);
            _cells.Add(cell);
        }
    }
}
