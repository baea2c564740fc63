/*
 * Main menu view that forwards Play and Sandbox clicks to callbacks the window manager supplies.
 * It also shows the sandbox button as active or grayed and sets the play label. Once given a side
 * panel, it calls SetSubling on it with false.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Garmerix;
using DefaultNamespace;
using Other;
using Save;
using Save.Models;
using Survival.Map;
using Survival.Models;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace MainScreen
{
    public class MainScreenWindow2 : AbstractWindowPrefab
    {
        [Header("Play panel")]
        [SerializeField] private UISimpleButton _playButton;
		
        [SerializeField] private Text _playButtonName;

        [Header("Sandbox Panel")]
        [SerializeField] private UISimpleButton _sandboxButton;
		
        [SerializeField] private GameObject _greenButton;

        [SerializeField] private GameObject _grayButton;
        [SerializeField] private Image _sandboxImage;
        [SerializeField] private Material _grayMaterial;
        private SidePanelManager _sidePanel;

        public void Listen(Action onPlay, Action onSandbox)
        {
            _playButton.Listen(onPlay);
            _sandboxButton.Listen(onSandbox);
        }

        public override void Unlisten()
        {
            _playButton.Unlisten();
            _sandboxButton.Unlisten();
        }

        public void EnableSandboxButton(bool enable)
        {
            // A null material restores the image's default look, otherwise the gray material is
            // applied; the green and gray button objects are toggled to match.
            _sandboxImage.material = enable ? null : _grayMaterial;
            _greenButton.SetActive(enable);
            _grayButton.SetActive(!enable);
        }

        public void SetPlayButtonName(string name)
        {
            // The label is always shown in upper case, whatever the localized text.
            _playButtonName.text = name.ToUpper();
        }

        public void SetSidePanel(SidePanelManager sidePanel)
        {
            _sidePanel = sidePanel;
            BringSidePanel(false);
        }

        private void BringSidePanel(bool showWindow)
        {
            if (_sidePanel != null)
                _sidePanel.SetSubling(showWindow);
        }
    }
}
