/*
 * Panel for a closed drop container. Set binds the display to a storage, and Listen fills the
 * header and picture and wires the video and axe break buttons. Refresh forwards one cell's update
 * to the display, and SetVideoButtonVisible toggles the video option.
 */
using System;
using Acme.Gui.Abstractions;
using Containers.Models;
using DropContainers01.Panels;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using IStorage = Containers.IStorage;

namespace Survival.Views.UIPanels
{
    public class UIDropContainerClosedPanel : AbstractPanel
    {
        [SerializeField]
        private Text _header;
        [SerializeField]
        private UIDropContainerDisplay _inventory;
        [SerializeField]
        private UISimpleButton _onBreakVideo;
        [SerializeField]
        private UISimpleButton _onBreakAxe;
        [SerializeField]
        private Image _image;

        public void Set(IStorage storage)
        {
            _inventory.Initialize(storage);
        }

        public void Listen(string header, Sprite sprite, Action onBreak, Action onBreakAxe)
        {
            _header.text = header;
            _image.sprite = sprite;
            
            _onBreakVideo.Listen(onBreak);
            _onBreakAxe.Listen(onBreakAxe);
        }

        public void SetVideoButtonVisible(bool visible)
        {
            _onBreakVideo.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Passes the cell, its name and its tint to the display slot at the given number.
        /// </summary>
        public void Refresh(int number, Cell cell, string name, Color color)
        {
            _inventory.Refresh(number, cell, name, color);
        }
    }
}
