/*
 * Panel for an opened drop container. Set binds the drag-and-drop display to a storage, picks the
 * grid width from the cell count, and attaches one injected ItemObjectFindDescription per cell,
 * replacing the set added by the previous call. Listen fills the texts and images and wires the
 * take-all, double and cell handlers. It chooses the button label and description keys from its
 * optional arguments. SetDoubleCost and ShowVideoButton control the reward-doubling button.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Localization.Components;
using Containers;
using DefaultNamespace;
using InteractableDescription.Views;
using ModestTree;
using Other.UISupport;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using IStorage = Containers.IStorage;

namespace Survival.Views.UIPanels
{
    public class UIDropContainerPanel : AbstractPanel
    {
        [SerializeField]
        private Text _header;
        [SerializeField]
        private TextLocalization _button;
        [SerializeField]
        private TextLocalization _description;
        [SerializeField]
        private UIDragContainerDisplay _inventory;
        [SerializeField]
        private UISimpleButton _onTakeAll;
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Image _smallImage;
        
        [Header("Кнопка удвоения")]
        [SerializeField]
        private UISimpleButton _onDouble;
        [SerializeField]
        private GameObject _forVideoDouble;
        [SerializeField]
        private GameObject _forDublonsDouble;
        [SerializeField]
        private Text _costDouble;

        [Inject]
        private DiContainer _di;
        [Inject] 
        private AdvertiseShow _advertise;

        private List<ItemObjectFindDescription> _descriptions;

        public void Set(IStorage storage)
        {
            _inventory.Initialize(storage);

            GridLayoutGroup g = _inventory.GetComponent<GridLayoutGroup>();

            // Five or six cells use three columns, so 6 cells form two rows of three. Any other
            // count uses four columns, so 8 cells form two rows of four.
            if (storage.Cells.Length == 5 || storage.Cells.Length == 6)
            {
                g.constraintCount = 3;
            }
            else
            {
                g.constraintCount = 4;
            }

            // The first call creates the list. Later calls destroy the components added last time,
            // so cells do not collect duplicates.
            if (_descriptions != null)
            {
                ClearDescriptions();
            }
            else
            {
                _descriptions = new List<ItemObjectFindDescription>();
            }
            
            // Assumes the display has at least as many cells as the storage once Initialize has
            // run.
            for (int i = 0; i < storage.Cells.Length; i++)
            {
                ItemObjectFindDescription itemObjectFindDescription = _inventory.Cells[i].gameObject.AddComponent<ItemObjectFindDescription>();
                _descriptions.Add(itemObjectFindDescription);
                // A component added at runtime gets no injection by itself, so the container
                // injects each one before SetItem.
                _di.Inject(itemObjectFindDescription);
                itemObjectFindDescription.SetItem(storage.Cells[i].Thing);
            }
        }

        public void RefreshDescription(IStorage storage)
        {
            // Returns silently when Set has not run or the storage size has changed since, because
            // the indexes would no longer line up.
            if (_descriptions == null || _descriptions.Count != storage.Cells.Length)
            {
                return;
            }

            for (int i = 0; i < storage.Cells.Length; i++)
            {
                _descriptions[i].SetItem(storage.Cells[i].Thing);
            }
        }

        private void ClearDescriptions()
        {
            for (int i = 0; i < _descriptions.Count; i++)
            {
                Destroy(_descriptions[i]);
            }
            _descriptions.Clear();
        }

        public override void Unlisten()
        {
            _onTakeAll.Unlisten();
            _onDouble.Unlisten();
            _inventory.Unlisten();
        }

        public void Listen(string header, Sprite sprite, Action onTakeAll, Action onDouble, Action<int, IStorage> onInventory, 
            Action<int, IStorage> onInventoryDrag, UIDragItem dragItem, string button = "", string description = "")
        {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);

            // A non-empty button key switches to the special mode, which uses that key from the
            // Buttons table and a preserved-aspect image instead of the collect-all label.
            bool red = !button.IsEmpty();

            if (red)
            {
                _button.Set("Buttons", button);

                _description.Set("Interface", "ContainerOpened.Description4");
            }
            else
            {
                _button.Set("Station", "Chest.CollectAll");
                
                _description.Set("Interface", "ContainerOpened.Description");
            }
            
            // Overrides the description set in the branches above. A given description key wins;
            // otherwise the mode picks Description4 or Description.
            string layout = red ? "ContainerOpened.Description4" : "ContainerOpened.Description";
            
            if (!description.IsEmpty())
            {
                layout = description;
            }
            
            _description.Set("Interface", layout);

            _image.preserveAspect = red;

            _onTakeAll.Listen(onTakeAll);
            _onDouble.Listen(onDouble);

            _header.text = header;
            _image.sprite = sprite;

            _smallImage.gameObject.SetActive(false);

            // With no sprite, the image is made fully transparent, since an Image without a sprite
            // draws as a plain colored rectangle.
            _image.color = sprite == null ? new Color(1f, 1f, 1f, 0f) : new Color(1f, 1f, 1f, 1f);
        }

        public void Refresh()
        {
            _inventory.Refresh();
        }

        public void ShowVideoButton(bool cond)
        {
            _onDouble.gameObject.SetActive(cond);
        }

        public void SetSmallImage(string sprite)
        {
            _smallImage.SetSprite(sprite);
            
            _smallImage.gameObject.SetActive(true);
        }

        public void SetDoubleCost(int cost)
        {
            // A negative cost hides the button. Zero shows the video variant, and a positive cost
            // shows the dublon variant with its price, so 20 shows "20". For zero or more, the
            // button's own visibility is left unchanged; ShowVideoButton controls it.
            if (cost < 0)
            {
                _onDouble.gameObject.SetActive(false);
            }
            else
            {
                _forVideoDouble.SetActive(cost == 0);
                _forDublonsDouble.SetActive(!(cost == 0));
                _costDouble.gameObject.SetActive(!(cost == 0));
                _costDouble.text = cost.ToString();
            }
        }
    }
}
