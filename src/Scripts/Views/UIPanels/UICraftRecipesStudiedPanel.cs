/*
 * Lists crafting recipes in a scrolling column of pooled slots, which are created through the DI
 * container when first needed and reused on later calls. Each slot has an InteractableComponent
 * kept at the same index in _interactables, so both lists must grow together. SetRecipes rebuilds
 * the list and fires the interface-tree update, while Refresh only redraws the existing slots.
 * SetRecipe decides for each recipe whether it is unlocked, timed or ready, and which marker it
 * shows. Select, SelectAndFlash and Deselect track the highlighted slot in _previous.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Construct.Controllers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Other;
using Save;
using Save.Models;
using Survival.UIController;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIPanels
{
    public class UICraftRecipesStudiedPanel : AbstractPanel
    {
        [SerializeField]
        private ScrollToObject _scroll;
        [SerializeField]
        private UICraftRecipeStudiedSlot _recipePrefab;
        [SerializeField]
        private Transform _recipesContainer;
        [SerializeField]
        private UITabSwitchGroup _switchGroup;
        
        [Inject]
        private Acme.Localization.Controllers.LocalizationManager _localization;
        [Inject]
        private DiContainer _di;
        [Inject]
        private UpdateInterfaceTree _interactableUpdate;
        [Inject]
        private RedMarkManager _redMarkManager;
        [Inject]
        private Builder _builder;

        /// <summary>
        /// Animator parameter hash that ShowText hands to a slot.
        /// </summary>
        private readonly int SHOW = Animator.StringToHash("Show");

        private Action<int> _onSelect;

        private readonly List<InteractableComponent> _interactables = new List<InteractableComponent>();
        private readonly List<UICraftRecipeStudiedSlot> _recipeSlots = new List<UICraftRecipeStudiedSlot>();
        /// <summary>
        /// Index of the last selected slot, or -1 before any selection.
        /// </summary>
        private int _previous = -1;

        /// <summary>
        /// Must be called before SetRecipes, because each slot receives the _onSelect value current
        /// at that time.
        /// </summary>
        public void Listen(Action<int> onSelect, Action<string> onSwitch)
        {
            _onSelect = onSelect;
            _switchGroup.Listen(onSwitch);
        }

        public override void Unlisten()
        {
            foreach (UICraftRecipeStudiedSlot uiSlot in _recipeSlots)
            {
                uiSlot.Unlisten();
            }

            _switchGroup.Unlisten();

            _onSelect = null;
        }

        public void Refresh(List<Things.Models.Recipe> recipes, PlayerJson player)
        {
            // Walks the existing slots rather than the recipes, so it never creates slots. With 5
            // slots and 3 recipes, slots 0 to 2 are redrawn and slots 3 and 4 are hidden; recipes
            // beyond the slot count are ignored.
            for (int i = 0; i < _recipeSlots.Count; i++)
            {
                if (i >= recipes.Count)
                {
                    _recipeSlots[i].gameObject.SetActive(false);
                    continue;
                }

                SetRecipe(i, recipes[i], player);
            }
        }

        public void SwitchGroup(string type, bool isScroll = false)
        {
            _switchGroup.SetSwitch(type);
            if (isScroll)
            {
                _scroll.MoveToObject(0);
            }
        }

        public void HideSwitchGroup()
        {
            _switchGroup.HideSwitches();
        }

        public void SetSwitchVisible(string type, bool active)
        {
            _switchGroup.SetSwitchVisible(type, active);
        }

        public void SetRecipes(List<Things.Models.Recipe> recipes, PlayerJson player)
        {
            // Hides everything first, so slots left over from a longer previous list stay hidden.
            foreach (UICraftRecipeStudiedSlot uiSlot in _recipeSlots)
            {
                uiSlot.gameObject.SetActive(false);
            }

            int index = 0;

            foreach (Things.Models.Recipe recipe in recipes)
            {
                int i = index;
                
                // Slots are created in order, so this runs only when i equals the count, and the
                // new slot lands at index i.
                if (_recipeSlots.Count <= i)
                {
                    var instance = _di.InstantiatePrefab(_recipePrefab).GetComponent<UICraftRecipeStudiedSlot>();
                    instance.transform.SetParent(_recipesContainer, false);

                    var interactable = instance.GetComponent<InteractableComponent>();
                    _interactables.Add(interactable);

                    instance.Deselect();
                    _recipeSlots.Add(instance);
                }
                
                // Tags the slot's interactable with the recipe uid before the tree update below.
                _interactables[i].SetComponentUid(recipe.Uid);
                
                _recipeSlots[i].gameObject.SetActive(true);
                _recipeSlots[i].Listen(i, _onSelect);
                
                SetRecipe(i, recipe, player);

                index++;
            }
            
            // Fired once after all slots are tagged, not once per slot.
            _interactableUpdate.Fire();
        }

        private void SetRecipe(int index, Things.Models.Recipe recipe, PlayerJson player)
        {
            string requirement = recipe.Requirement;
            // An empty requirement counts as met; otherwise the required item must already be
            // built.
            bool hasRequirementItem = requirement == string.Empty;
            if (!hasRequirementItem)
            {
                hasRequirementItem = _builder.IsItemAlreadyBuilded(requirement);
            }

            // A recipe is unlocked when the player's next level reaches the recipe level or the
            // recipe is already owned, and the requirement also holds. For example, a level 4
            // player meets a level 5 recipe, since 4 + 1 >= 5.
            bool available = (player.Level + 1 >= recipe.Level || player.RecipeUids.Contains(recipe.Uid) ) && hasRequirementItem;

            string name = _localization.Get(recipe.Uid, "Name", false);

            UICraftRecipeStudiedSlot ui = _recipeSlots[index];

            // In sandbox mode, availability depends only on whether the result counts as built in
            // the main game.
            if (SaveGameManager.SandboxEnabled)
            {
                available = Builder.IsBuildInMainGame(recipe.Result.Item.Uid.Uid);
            }
                    
            ui.Set(name, recipe.Icon, available, false, true, recipe.Result.Item);

            if (SaveGameManager.SandboxEnabled)
            {
                // Changes the shared recipe object itself, so later code sees zero time for this
                // recipe.
                recipe.Time = 0;
            }
            
            bool available1 = recipe.Time == 0;
            
            if (available)
            {
                // RecipeTimers is read at the same index as RecipeUids, so the two lists must stay
                // aligned.
                int number = player.RecipeUids.FindIndex(r => r == recipe.Uid);

                bool writed = false;

                if (number > -1)
                {
                    var timer = player.RecipeTimers[number];
                    // The timer holds a tick value, and a positive difference means it is already
                    // in the past, so the recipe is ready. A future timer that is not
                    // long.MaxValue marks the recipe as writed.
                    var dif = DateTime.Now.Ticks - timer;

                    available1 = dif > 0;
                    writed = timer != long.MaxValue && !available1;
                }

                // For an unlocked recipe the player does not own, available1 keeps its value from
                // Time: zero means ready, anything else means craftable.
                var craftable = !available1;
                
                ui.Set(available1, writed, craftable);

            }
            else
            {
                ui.Set(true, false, true);
            }

            // The red marker is always turned off here. The green one shows only for a single
            // recipe that has been built.
            if (_redMarkManager.IsSingle(recipe) && _redMarkManager.IsBuilded(recipe))
            {
                ui.ShowGreenMarker(true);
                ui.ShowRedMarker(false);
            }
            else
            {
                ui.ShowGreenMarker(false);
                ui.ShowRedMarker(false);
            }
        }

        /// <summary>
        /// Does not clear the earlier selection, so callers use Deselect first.
        /// </summary>
        public void Select(int index)
        {
            _recipeSlots[index].Select();

            _previous = index;
            
            _scroll.MoveToObject(index);
        }

        public void SelectAndFlash(int index)
        {
            Select(index);
            _recipeSlots[index].Flash(true);
        }

        public void Deselect()
        {
            // _previous is not reset, so a second Deselect acts on the same slot again.
            if (_previous != -1)
            {
                _recipeSlots[_previous].Deselect();
                _recipeSlots[_previous].Flash(false);
            }
        }

        public void ShowText(int index)
        {
            _recipeSlots[index].ShowText(SHOW);
        }
    }
}
