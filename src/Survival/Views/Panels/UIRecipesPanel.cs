/*
 * Shows a scrolling list of recipe slots whose objects are pooled and reused by position.
 * SetRecipes rebinds the slots to a new recipe sequence. Listen stores the selection callback and
 * chains SetCurrent onto it, so every selection records its index. Select and Deselect move the
 * highlight using _previous. FocusElement scrolls to a slot and simulates a click on it one frame
 * later through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using JetBrains.Annotations;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.UIController;
using InteractableInterface.Signals;

namespace Survival.Views.Panels
{
  public class UIRecipesPanel : AbstractPanel
  {
    [SerializeField]
    private ScrollToObject _scrollToObject;
    [SerializeField]
    private Scrollbar _scroll;
    [SerializeField]
    private UIRecipeSlot _recipePrefab;

    [SerializeField]
    private Transform _recipesContainer;

    [Inject]
    private LocalizationManager _localization;

    [Inject]
    private DiContainer _container;

    [Inject]
    private UpdateInterfaceTree _interactableUpdate;

    private Action<int> _onSelect;
    private Coroutine _focusRoutine;
    /// <summary>
    /// -1 means nothing is selected. _indexCurrent tracks the last index passed through _onSelect,
    /// while _previous tracks the slot that is highlighted now.
    /// </summary>
    private int _indexCurrent = -1;
    private int _previous = -1;

    private readonly List<UIRecipeSlot> _recipes = new List<UIRecipeSlot>();
    private readonly List<InteractableInterface.StandartView.InteractableComponent> _interactables = new List<InteractableInterface.StandartView.InteractableComponent>();

    /// <summary>
    /// The delegate becomes a multicast chain: first the caller's handler, then SetCurrent. If an
    /// index is still remembered, the slot is clicked again on the next frame. Unlisten resets the
    /// index to -1, so a Listen after Unlisten reselects nothing.
    /// </summary>
    public void Listen( Action<int> onSelect )
    {
      _onSelect = onSelect;
      _onSelect += SetCurrent;
      InvokeSelect(_indexCurrent);
    }

    public override void Unlisten()
    {
      foreach ( var slot in _recipes )
        {
          slot.Unlisten();
        }

      _onSelect = null;
      _indexCurrent = -1;
    }

    private void SetCurrent( int index )
    {
      _indexCurrent = index;
    }
    
    /// <summary>
    /// Hides every pooled slot and then reactivates one per recipe, creating a slot only when the
    /// pool is too short. For example, 4 pooled slots and 6 recipes create 2 new ones. Each slot is
    /// bound to the _onSelect value at this moment, so Listen must come first.
    /// </summary>
    public void SetRecipes( IEnumerable<Recipe> recipes )
    {
      foreach ( var recipe in _recipes )
        {
          recipe.gameObject.SetActive( false );
        }

      int i = 0;
      foreach ( Recipe recipe in recipes )
        {
          int localIndex = i;
          if ( _recipes.Count <= localIndex )
            {
              UIRecipeSlot newElement = _container.InstantiatePrefab( _recipePrefab ).GetComponent<UIRecipeSlot>();
              newElement.transform.SetParent( _recipesContainer, false );

              var interactableComponent = newElement.GetComponent<InteractableInterface.StandartView.InteractableComponent>();
              interactableComponent.SetComponentUid( recipe.Uid );
              _interactables.Add( interactableComponent );

              newElement.Deselect();
              _recipes.Add( newElement );
            }

          _recipes[localIndex].gameObject.SetActive( true );
          _interactables[localIndex].SetComponentUid( recipe.Uid );
          _recipes[localIndex].Set( _localization.Get( recipe.Uid, "Name" ), recipe.Icon );
          _recipes[localIndex].Listen( localIndex, _onSelect );
          ++i;
        }

      // Fired once after all slot uids have been assigned.
      _interactableUpdate.Fire();
    }

    /// <summary>
    /// Sends _indexCurrent straight to the handler, which is -1 if nothing has been selected since
    /// the last Unlisten.
    /// </summary>
    public void Reset()
    {
      _scroll.value = 1f;
      _onSelect(_indexCurrent);
    }

    /// <summary>
    /// Changes only the visual highlight. Unlike Deselect, it leaves the interactable's IsSelected
    /// flag alone.
    /// </summary>
    public void Select( int index )
    {
      if ( _previous != -1 )
        {
          _recipes[_previous].Deselect();
        }
      _recipes[index].Select();

      _previous = index;
    }
    
    public void Deselect()
    {
      if ( _previous != -1)
        {
          _recipes[_previous].Deselect();
          _interactables[_previous].IsSelected = false;
        }

        _previous = -1;
        _scroll.value = 1f;
    }

    /// <summary>
    /// The scroll helper receives index + 1. Selection then happens twice: the handler is called at
    /// once, and a simulated click is queued for the next frame.
    /// </summary>
    public void FocusElement( int index )
    {
      if ( _recipes.Count == 0 )
        return;

      _scrollToObject.MoveToObject(index + 1);
      InvokeSelect( index );

      _onSelect( index );
    }

    /// <summary>
    /// Stopping the running coroutine means only the most recent index gets the delayed click.
    /// </summary>
    private void InvokeSelect( int index )
    {
      if ( index < 0 )
        return;

      if ( _focusRoutine != null )
        {
          StopCoroutine( _focusRoutine );
        }

      _focusRoutine = StartCoroutine( FocusOnElement( index ) );
    }

    // HACK : Only for to make selecting
    private IEnumerator FocusOnElement( int index )
    {
      // Waits one frame, then clicks the slot's interactable with null event data.
      yield return 0;
      _recipes[index].GetComponent<InteractableInterface.StandartView.InteractableComponent>().OnPointerClick( null );
      _focusRoutine = null;
    }
  }
}
