/*
 * Shows a status storage's title, level description and current status value, with optional
 * power-up and upgrade sections that the caller toggles. Listen binds the upgrade and video
 * buttons, and Unlisten clears them. ShowPowerUps and HidePowerUps switch the power-up block on
 * and off. ShowPanel and HidePanel do the same for the upgrade section, which lists ingredient
 * counts from the given container.
 */
using System;
using Acme.Gui.Abstractions;
using Containers.Controllers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels.NewStations;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIStatusStoragePanel : AbstractPanel
    {
        [SerializeField] private Text _title;
        [SerializeField] private DescriptionPanel _description;
        [SerializeField] private Text _statusValue;
        [SerializeField] private Image _statusIcon;
        [SerializeField] private Text _statusDescription;
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private PowerUpsStatusPanel _powerUps;
        [SerializeField] private GameObject _upgradePanel;
        [SerializeField] private Text _ingredients;
        [SerializeField] private UISimpleButton _upgrade;

        public void Listen(Action onUpgrade, Action onVideo)
        {
            _upgrade.Listen(onUpgrade);
            _video.Listen(onVideo);
        }

        public override void Unlisten()
        {
            _upgrade.Unlisten();
            _video.Unlisten();
        }

        public void Show(string title, string level, string content, string icon)
        {
            _title.text = title;
            _description.Set(level, icon, content);
        }

        public void SetStatusInfo(string value, string icon, string description, bool showVideo)
        {
            _statusValue.text = value;
            _statusIcon.SetSprite(icon);
            _statusDescription.text = description;
            // showVideo alone decides whether the video button is visible; nothing else here
            // toggles it.
            _video.gameObject.SetActive(showVideo);
        }

        public void ShowPowerUps(int level, string before, string after, string icon, string text, bool forVideo)
        {
            // The block is activated before the two Initialize calls. The first sets the
            // before/after values and the level; the second sets the icon, the video flag and the
            // same text for both of its text parameters.
            _powerUps.gameObject.SetActive(true);
            _powerUps.Initialize(before, after, level);
            _powerUps.Initialize(icon, forVideo, text, text);
        }

        public void HidePowerUps()
        {
            _powerUps.gameObject.SetActive(false);
        }

        public void ShowPanel(Ingredient[] ingredients, StackContainer container)
        {
            _upgradePanel.SetActive(true);
            // Each ingredient line shows the count held in the container over the amount required.
            _ingredients.text = UIUpgradeStationPanel.IngredientsText(ingredients, container);
        }

        public void HidePanel()
        {
            _upgradePanel.SetActive(false);
        }
    }
}
