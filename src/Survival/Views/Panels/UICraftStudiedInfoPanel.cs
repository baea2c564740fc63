/*
 * Displays a recipe's study and craft state and shows at most one of the craft, buy, study and
 * gold speed-up buttons for the current state. The video speed-up button is handled separately.
 * SetRecipe must come before SetCraft without freeBuild, because SetCraft reads the stored
 * recipe's ingredients. After StartDisableTimer the video button stays hidden for DisableTime
 * seconds. When that time ends, the refresh callback runs, and a following SetStudyInProgress
 * shows the video button again because no EnableVideo call is pending.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Utils;
using Containers.Controllers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UICraftStudiedInfoPanel : AbstractPanel
    {
        /// <summary>
        /// Seconds the video speed-up button stays hidden after StartDisableTimer.
        /// </summary>
        private const float DisableTime = 3f;

        [SerializeField] private Text _name;
        [SerializeField] private Text _description;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _ingredients;
        [SerializeField] private Text _status;
        [SerializeField] private Text _hint;
        [SerializeField] private Image _hintIcon;
        [SerializeField] private GameObject _focus;
        [SerializeField] private UISimpleButton _craft;
        [SerializeField] private UISimpleButton _buy;
        [SerializeField] private UISimpleButton _study;
        [SerializeField] private UISimpleButton _speedUpForGold;
        [SerializeField] private UISimpleButton _speedUpForVideo;

        /// <summary>
        /// Callback stored by Listen and run when the video cooldown ends; Unlisten clears it.
        /// </summary>
        private Action _refresh;
        private Recipe _recipe;

        public void Listen(Action onCraft, Action onNotEnoughLevel, Action onStudy, Action onSpeedUpForGold,
            Action onSpeedUpForVideo, Action onStudyComplete, Action refresh)
        {
            _craft.Listen(onCraft);
            _buy.Listen(onNotEnoughLevel);
            _study.Listen(onStudy);
            _speedUpForGold.Listen(onSpeedUpForGold);
            _speedUpForVideo.Listen(onSpeedUpForVideo);
            _refresh = refresh;
        }

        public override void Unlisten()
        {
            _craft.Unlisten();
            _buy.Unlisten();
            _study.Unlisten();
            _speedUpForGold.Unlisten();
            _speedUpForVideo.Unlisten();
            _refresh = null;
            // Cancelling the pending EnableVideo also makes IsInvoking false, so a later
            // SetStudyInProgress shows the video button at once.
            CancelInvoke();
        }

        public void SetRecipe(string name, string description, Recipe recipe)
        {
            _recipe = recipe;
            _name.text = name;
            _description.text = description;
            _icon.SetSprite(recipe.Icon);
            ShowButtons(null);
        }

        public void ResetRecipe()
        {
            _recipe = null;
            _name.text = _description.text = _ingredients.text = _status.text = string.Empty;
            ShowButtons(null);
        }

        public void SetCraft(StackContainer container, bool isInChest, bool freeBuild = false)
        {
            // With freeBuild the ingredient text stays blank. Otherwise _recipe must already be
            // set by SetRecipe, or reading its Ingredients throws a NullReferenceException.
            _ingredients.text = freeBuild ? string.Empty : UIPanels.UIUpgradeStationPanel.IngredientsText(_recipe.Ingredients, container);
            _status.text = string.Empty;
            // A recipe already in the chest gets no action button at all.
            ShowButtons(isInChest ? null : _craft);
        }

        public void SetRequiredBuilding(string text)
        {
            _status.text = text;
            ShowButtons(null);
        }

        public void SetNotEnoughLevel(string text, int cost)
        {
            // Example: text "Need level" with cost 20 gives "Need level (20)".
            _status.text = $"{text} ({cost})";
            ShowButtons(_buy);
        }

        public void SetStudy(int time)
        {
            _status.text = TimeUtil.GetHMSFromSecons(time);
            ShowButtons(_study);
        }

        public void SetStudyInProgress(int seconds, int cost, string speedUpTime)
        {
            _status.text = $"{TimeUtil.GetHMSFromSecons(seconds)} ({cost}) {speedUpTime}";
            ShowButtons(_speedUpForGold);
            // ShowButtons just hid the video button. It is shown again only when no EnableVideo
            // call from StartDisableTimer is still pending.
            _speedUpForVideo.gameObject.SetActive(!IsInvoking(nameof(EnableVideo)));
        }

        public void StartDisableTimer()
        {
            _speedUpForVideo.gameObject.SetActive(false);
            // Unity's Invoke calls EnableVideo by name after DisableTime seconds, unless
            // CancelInvoke in Unlisten stops it first.
            Invoke(nameof(EnableVideo), DisableTime);
        }

        private void EnableVideo()
        {
            _refresh?.Invoke();
        }

        public void ShowHint(int amount, string icon)
        {
            // Example: amount 5 shows "+5".
            _hint.text = "+" + amount;
            _hintIcon.SetSprite(icon);
        }

        public void FocusOnButton(bool focus)
        {
            _focus.SetActive(focus);
        }

        /// <summary>
        /// Activates only the matching button and deactivates the other four; passing null hides
        /// all five.
        /// </summary>
        private void ShowButtons(UISimpleButton shown)
        {
            foreach (var button in new[] {_craft, _buy, _study, _speedUpForGold, _speedUpForVideo})
            {
                button.gameObject.SetActive(button == shown);
            }
        }
    }
}
