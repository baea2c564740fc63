/*
 * Lists a station's recipes and gates each one by the station's "Level" entry. Slots are pooled
 * and reused by position. Every slot gets either the select callback or the low-level callback,
 * depending on whether it is unlocked. After a rebuild, the slot whose uid matches the requested
 * recipe is selected and flashed. Select keeps both the highlight and _indexCurrent, which Reset
 * later sends back to the select handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using JetBrains.Annotations;
using Survival.Models;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using InteractableInterface.Signals;

namespace Survival.Views.Panels
{
  public class UIRecipesUpgradablePanel : AbstractPanel
  {

    [SerializeField]
    private Scrollbar _scroll;
    [SerializeField]
    private UIRecipeUpgradableSlot _recipePrefab;

    [SerializeField]
    private Transform _recipesContainer;

    [Inject]
    private LocalizationManager _localization;

    [Inject]
    private DiContainer _container;

    [Inject]
    private UpdateInterfaceTree _interactableUpdate;


    private Action<int> _onSelect;
    /// <summary>
    /// Invoked with the slot index when a locked recipe is clicked.
    /// </summary>
    private Action<int> _onLowLevel;
    private int _previous = -1;
    private int _indexCurrent = -1;

    private readonly List<UIRecipeUpgradableSlot> _recipes = new List<UIRecipeUpgradableSlot>();
    private readonly List<InteractableInterface.StandartView.InteractableComponent> _interactables = new List<InteractableInterface.StandartView.InteractableComponent>();
    /// <summary>
    /// Hash of the "Show" animator parameter, computed once and passed to ShowText.
    /// </summary>
    private readonly int _show = Animator.StringToHash( "Show" );

    /// <summary>
    /// Must precede SetRecipes, because slots capture these callbacks at that point.
    /// </summary>
    public void Listen( Action<int> onSelect, Action<int> onLowLevel )
    {
      _onSelect = onSelect;
      _onLowLevel = onLowLevel;
      DeFlashAll();
    }

    public override void Unlisten()
    {
      foreach ( var slot in _recipes )
        {
          slot.Unlisten();
        }

      _onSelect = null;
      _onLowLevel = null;
      _indexCurrent = -1;
    }
    
    /// <summary>
    /// Rebuilds the slot list for one station. Each recipe gets a label, an icon, a lock state and
    /// a callback. Slot uids get a "Recipe" suffix. selectRecept names the uid to preselect.
    /// </summary>
    public void SetRecipes( StationInstance instance, List<StationRecipe> recipes, string selectRecept)
    {
      foreach ( var recipe in _recipes )
        {
          recipe.gameObject.SetActive( false );
        }
        int indexSelected = -1;
      int i = 0;
      foreach ( var recipe in recipes )
        {
          int localIndex = i;
          if ( _recipes.Count <= localIndex )
            {
              UIRecipeUpgradableSlot newElement = _container.InstantiatePrefab( _recipePrefab ).GetComponent<UIRecipeUpgradableSlot>();
              newElement.transform.SetParent( _recipesContainer, false );

              var interactableComponent = newElement.GetComponent<InteractableInterface.StandartView.InteractableComponent>();
              _interactables.Add(interactableComponent);

              newElement.Deselect();
              _recipes.Add( newElement );
            }

          _recipes[localIndex].gameObject.SetActive( true );
          // Unlocked means the recipe level is at most one above the station level. With station
          // level 2, a level 3 recipe is open and a level 4 recipe is locked. First throws if the
          // station data has no "Level" entry.
          bool opened = recipe.Level <= instance.Data.First( d => d.Key.Equals( "Level" ) ).Value + 1;
          // Locked slots show the localized required-level text followed by the recipe level. The
          // name replaces it only when the recipe is open.
          var recipeNameLabel = _localization.Get( "Recipe.RequiredLevel" ) + " " + recipe.Level;
          Action<int> callback = _onLowLevel;

          string iconName;
          string uid;
          // A station named "RainCatcher" is represented by its first consumed ingredient. Every
          // other station uses its first result.
          if ( instance.Name.Equals("RainCatcher"))
            {
              iconName = recipe.Consume[0].Item.Icon;
              uid = recipe.Consume[0].Thing.Uid;

              if ( opened )
                {
                  recipeNameLabel = _localization.Get( recipe.Consume[0].Thing.Uid, "Name" );
                  callback = _onSelect;
                }
            }
          else
            {
              iconName = recipe.Result[0].Item.Icon;
              uid = recipe.Result[0].Thing.Uid;

              if ( opened )
                {
                  recipeNameLabel = _localization.Get( recipe.Result[0].Thing.Uid, "Name" );
                  callback = _onSelect;
                }
            }

            // The match uses the uid before the "Recipe" suffix is added. If several recipes
            // match, the last one wins.
            if ( uid == selectRecept )
            {
                indexSelected = i;
            }
          uid += "Recipe";
          _interactables[localIndex].SetComponentUid( uid );
          _recipes[localIndex].Set( recipeNameLabel, iconName, opened, recipe.RecipeType == StationRecipe.Type.Premium, SubscriptionManager.IsPremium, recipe.Result[0].Item);
          _recipes[localIndex].Listen( localIndex, callback);

          ++i;
        }

      _interactableUpdate.Fire();
        // Flashes are cleared after the rebuild, so only the preselected slot ends up flashing.
        DeFlashAll();
        if ( indexSelected != -1 )
            SelectAndFlash( indexSelected );
    }

    public void Reset()
    {
      _scroll.value = 1f;
      _onSelect(_indexCurrent);
    }
    /// <summary>
    /// Indexes outside the pool are ignored. Unlike UIRecipesPanel, the current index is recorded
    /// here rather than through the callback chain.
    /// </summary>
    public void Select( int index )
    {
      if (index < 0 || index >= _recipes.Count)
        return;

      _indexCurrent = index;
      
      if ( _previous != -1 )
        {
          _recipes[_previous].Deselect();
        }

      _recipes[index].Select();

      _previous = index;
      _interactableUpdate.Fire();
    }

    /// <summary>
    /// Walks the whole pool, including hidden slots.
    /// </summary>
    private void DeFlashAll()
    {
      for ( int i = 0; i < _recipes.Count; i++ )
        {
          if ( _recipes[i]!=null)
                _recipes[i].Flash( false );
        }
    }
    public void SelectAndFlash(int index)
    {
        Select( index );
        _recipes[index].Flash( true );
    }

    /// <summary>
    /// Leaves _indexCurrent unchanged, so a later Reset still sends the last selected index.
    /// </summary>
    public void Deselect()
    {
      if ( _previous != -1 )
        {
          _recipes[_previous].Deselect();
          _interactables[_previous].IsSelected = false;
        }

      _previous = -1;
      _scroll.value = 1f;
    }

    /// <summary>
    /// Plays the slot's text animation using the cached "Show" hash.
    /// </summary>
    public void ShowText( int index )
    {
      _recipes[index].ShowText( _show );
    }
  }
}
