/*
 * Extends the bonfire station panel with level progress, a pair of upgrade buttons, a bonus list,
 * effect lines, an open-new-slot prompt and a premium offer. SetRecipe hides both the premium
 * panel and the open-slot prompt. ShowOpenNewSlot and ShowPremiumPanel each call the base
 * ResetRecipe first, but neither hides the other's view. SetProgress and SetMaxLevel drive the
 * level bar and decide which of the two upgrade buttons, if either, is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Utils;
using Containers.Controllers;
using Other.UISupport;
using Survival.Models;
using Survival.Scales.DataBase;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels.NewStations;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIStationUpgradablePanel : UIStationBonfirePanel
    {
        [SerializeField] private UIBonfireProgressContainerDisplay _slots;
        [SerializeField] private Text _level;
        [SerializeField] private Text _nextLevel;
        [SerializeField] private Slider _progress;
        [SerializeField] private GameObject _maxLevel;
        [SerializeField] private BonusesPanel _bonuses;
        [SerializeField] private UISimpleButton _upgradeEnabled;
        [SerializeField] private UISimpleButton _upgradeDisabled;
        [SerializeField] private Text _buttonText;
        [SerializeField] private Text _ingredients;
        [SerializeField] private Text _effects;
        [SerializeField] private GameObject _openNewSlot;
        [SerializeField] private GameObject _premiumPanel;
        [SerializeField] private Text _premiumItem;
        [SerializeField] private Image _premiumIcon;
        [SerializeField] private Text _premiumText;
        [SerializeField] private UISimpleButton _premium;
        [SerializeField] private GameObject _focus;

        public void Listen(string title, Action<int> onCollect, Action onBack, Action onCook, Action<int> onBuy,
            Action<int> onFirstBuy, Action<int> onSpeedUp, Action onUpgradeEnabled, Action onUpgradeDisabled,
            string levelTitle, Action onPremium, Bonus[] bonuses)
        {
            // Forwards to the base Listen with null as the third argument and an empty lambda as
            // the last. onSpeedUp is passed ahead of onFirstBuy.
            Listen(title, onCollect, null, onBack, onCook, onBuy, onSpeedUp, onFirstBuy, () => { });
            _upgradeEnabled.Listen(onUpgradeEnabled);
            _upgradeDisabled.Listen(onUpgradeDisabled);
            _premium.Listen(onPremium);
            // _level shows levelTitle until SetLevel overwrites it.
            _level.text = levelTitle;
            _bonuses.SetBonuses(bonuses);
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _upgradeEnabled.Unlisten();
            _upgradeDisabled.Unlisten();
            _premium.Unlisten();
        }

        public void SetRecipe(StationRecipe recipe, StackContainer container, string buttonText, int duration, List<WindowView> effects)
        {
            // Runs the base recipe display first, then fills the fields that only this panel has.
            SetRecipe(recipe);
            HidePremiumPanel();
            _openNewSlot.SetActive(false);
            // The label is buttonText, a space, then the duration formatted by
            // TimeUtil.GetHMSFromSecons.
            _buttonText.text = buttonText + " " + TimeUtil.GetHMSFromSecons(duration);
            // Ingredients here come from recipe.Consume, counted against the container.
            _ingredients.text = UIUpgradeStationPanel.IngredientsText(recipe.Consume, container);
            // One line per effect, localization then value; two effects give two lines joined by a
            // newline, and an empty list gives empty text.
            _effects.text = string.Join("\n", effects.Select(e => $"{e.Localization} {e.Value}"));
        }

        public void ActivateSlot(int index, bool active)
        {
            // Switches a single slot in the progress container display on or off by index.
            _slots.Activate(index, active);
        }

        public void ShowOpenNewSlot()
        {
            ResetRecipe();
            _openNewSlot.SetActive(true);
        }

        public void ShowPremiumPanel(string item, string icon, string text)
        {
            ResetRecipe();
            _premiumPanel.SetActive(true);
            _premiumItem.text = item;
            _premiumIcon.SetSprite(icon);
            _premiumText.text = text;
        }

        public void HidePremiumPanel()
        {
            _premiumPanel.SetActive(false);
        }

        public void FocusButton(bool focus)
        {
            _focus.SetActive(focus);
        }

        public void SetMaxLevel()
        {
            // Fills the bar and hides both upgrade buttons, so no upgrade is offered at max level.
            _maxLevel.SetActive(true);
            _progress.value = 1f;
            _upgradeEnabled.gameObject.SetActive(false);
            _upgradeDisabled.gameObject.SetActive(false);
        }

        public void SetProgress(float progress)
        {
            // Clears the max-level marker set by SetMaxLevel.
            _maxLevel.SetActive(false);
            _progress.value = progress;
            // Progress of 1 or more shows only the enabled upgrade button. Below 1 it shows only
            // the disabled one; for example, 0.6 shows the disabled button.
            _upgradeEnabled.gameObject.SetActive(progress >= 1f);
            _upgradeDisabled.gameObject.SetActive(progress < 1f);
        }

        public void SetLevel(string level, string nextLevel)
        {
            _level.text = level;
            _nextLevel.text = nextLevel;
        }
    }
}
