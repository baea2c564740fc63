/*
 * Window offering to double a reward by watching a video, showing one storage in one or more
 * container displays. SetInventory binds every display to a storage and swaps each cell's item
 * description component for a find-description component, which is filled with the cell's item and
 * injected through Zenject. FillContainers, ClearContainers and Refresh then write data into,
 * empty or redraw every display's cells. Every display needs at least as many cells as the storage
 * it shows.
 */
using System;
using Acme.Gui.Abstractions;
using InteractableDescription.Views;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Containers;
using Containers.Models;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIView
{
    public class UIDoubleRewardView: AbstractWindowPrefab
    {
        [SerializeField] private UIDragContainerDisplay[] _containers;
        [SerializeField] private UISimpleButton[] _closeButtons;
        [SerializeField] private UISimpleButton _videoButton;
        /// <summary>
        /// Zenject container used to inject dependencies into description components added at
        /// runtime.
        /// </summary>
        [Inject] private DiContainer _di;

        public void Listen(Action onVideo, Action onClose)
        {
            _videoButton.Listen(onVideo);
            foreach (var close in _closeButtons)
            {
                close.Listen(onClose);
            }   
        }

        public void ShowVideoButton(bool show)
        {
            _videoButton.gameObject.SetActive(show);
        }

        public override void Unlisten()
        {
            _videoButton.Unlisten();
            foreach (var close in _closeButtons)
            {
                close.Unlisten();
            }   
        }

        public void SetInventory(IStorage storage)
        {
            foreach (var con in _containers)
            {
                con.Initialize(storage);

                for (var i = 0; i < storage.Cells.Length; i++)
                {
                    var mono = con.Cells[i];
                    // Turns off the ordinary description so the find-description component handles
                    // this cell instead.
                    mono.gameObject.GetComponent<ItemObjectDescription>().enabled = false;
                    var des = mono.gameObject.GetComponent<ItemObjectFindDescription>();
                    // Reuses the component if an earlier SetInventory call already added it, so
                    // repeated calls don't stack duplicates.
                    if (des == null)
                        des = mono.gameObject.AddComponent<ItemObjectFindDescription>();
                    des.SetItem(storage.Cells[i].Thing);
                    // Components created with AddComponent are not injected automatically, so they
                    // are injected here by hand.
                    _di.Inject(des);
                }   
            }
        }

        public void FillContainers(Storage storage)
        {
            var cells = storage.Cells;
            foreach (var con in _containers)
            {
                for (var i = 0; i < cells.Length; i++)
                {
                    var data = cells[i];
                    // Cell i of every display receives cell i of the storage, so all displays show
                    // the same data.
                    con.Cells[i].Set(data);
                }
            }
        }

        public void ClearContainers()
        {
            foreach (var con in _containers)
            {
                foreach (var cel in con.Cells)
                {
                    cel.Clear();
                }
            }
        }

        public void Refresh()
        {
            foreach (var con in _containers)
            {
                con.Refresh();
            }
        }
    }
}
