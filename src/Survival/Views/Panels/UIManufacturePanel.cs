/*
 * Drives a manufacture station screen that switches between a list of recipes and a craft view for
 * one recipe. Listen keeps the backpack storage, the recipe array and the selection callback, and
 * passes the header, collect, speed-up and drag wiring to the base panel. OpenRecipiesPanel builds
 * or reuses one cell per recipe and marks whether the backpack can craft it. Refresh then updates
 * only that craftable flag. OpenCraftWindow fills the base "Input" cells and this panel's "Output"
 * cell from the chosen recipe. The file also holds UiPointer, a small helper built around the main
 * camera and the screen centre.
 */
using System;
using Acme.Localization.Controllers;
using Containers;
using InteractableDescription.Views;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using JetBrains.Annotations;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Survival01;
using UnityEngine;
using Things.Models;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
  public class UIManufacturePanel : UIStationAbstractPanel
  {
    [Header( "----- Station Component -----" )]
    [SerializeField]
    private GameObject _recipiesPanel;

    [SerializeField]
    private GameObject _stationPanel;

    [Header( "----- Cells Setting -----" )]
    [SerializeField]
    private GameObject _recieptIcon;

    [SerializeField]
    private UIDragItemCell _cellOutputPrefab;

    [SerializeField]
    private UIDragContainerDisplay _gridOutput;

    [SerializeField]
    private GridLayoutGroup _gridReciepts;

    [SerializeField]
    private ScrollRect _dragScroll;
    private UIRecipieCell[] _stationRecipies;

    private string _currentRecipies;

    [Header( "----- Other Setting ------" )]
    [SerializeField]
    private UISimpleButton _reciepts;

    [SerializeField]
    private Text _timer;

    [SerializeField]
    private Slider _progress;

    [Inject]
    private UpdateInterfaceTree _updateInterfaceTree;

    [Inject]
    private DiContainer _container;

    private IStorage _backpackStorage;
    private StationRecipe[] _recipies;
    private Action<int> _onRecieptSelect;

    /// <summary>
    /// Reports whether the recipe list is showing. A NullReferenceException is logged and reported
    /// as false, which makes Refresh skip its update.
    /// </summary>
    public bool RecipieWindowOpen
    {
      get
      {
        try
        {
          return _recipiesPanel.activeSelf;
        }
        catch ( NullReferenceException e)
        {
          Debug.LogError( $"[UIManufacturePanel] {e.Message}" );
          return false;
        }
      }
    }

    /// <summary>
    /// Call this before OpenRecipiesPanel or Refresh, because both read the storage, recipes and
    /// callback stored here.
    /// </summary>
    public void Listen( string headerLable, IStorage backpackStorage, StationRecipe[] recipies, Action onRecipes, Action onSpeedUp, Action onCollect, Action<int> onRecieptSelect, UIDragItem dragItem )
    {
      Listen( headerLable, onCollect, dragItem, onSpeedUp );
      _reciepts.Listen( onRecipes );
      _backpackStorage = backpackStorage;
      _recipies = recipies;
      _onRecieptSelect = onRecieptSelect;
    }

    /// <summary>
    /// Runs from the base Awake. The base adds "Input" first, so after this call the panel holds
    /// both "Input" and "Output". Dictionary.Add throws on a duplicate key, so this must run only
    /// once per instance.
    /// </summary>
    public override void ContainerRegister()
    {
      base.ContainerRegister();
      _containers.Add( "Output", new Container( _cellOutputPrefab, _gridOutput ) );
    }

    public override void Unlisten()
    {
      _reciepts.Unlisten();
      UnlistenRecipies();
      base.Unlisten();
    }

    private void UnlistenRecipies()
    {
      if ( _stationRecipies == null )
        return;

      foreach ( UIRecipieCell recipie in _stationRecipies )
        {
          if ( recipie != null )
            {
              recipie.Unlisten();
            }
        }
    }

    /// <summary>
    /// Recipe cells are cached across calls, and the array only ever grows. For example, a first
    /// call with 5 recipes creates 5 cells. A later call with 3 recipes rebinds cells 0–2 and hides
    /// cells 3–4 in the tail loop. Each cell reports its own position to _onRecieptSelect, and that
    /// position is also its index into _recipies.
    /// </summary>
    public void OpenRecipiesPanel()
    {
      _recipiesPanel.SetActive( true );
      _stationPanel.SetActive( false );

      if ( _stationRecipies == null )
        _stationRecipies = new UIRecipieCell[_recipies.Length];

      if ( _recipies.Length > _stationRecipies.Length )
        Array.Resize( ref _stationRecipies, _recipies.Length );

      int i = 0;
      foreach ( StationRecipe r in _recipies )
        {
          UIRecipieCell recipe = _stationRecipies[i];
          if ( recipe == null )
            {
              // Only the first result ingredient is used, so each recipe needs at least one
              // result. Its Thing.Uid gives the component uid "Recipe<uid>".
              Ingredient ingredient = r.Result[0];
              var go = _container.InstantiatePrefab( _recieptIcon, _gridReciepts.transform );
              recipe = go.GetComponent<UIRecipieCell>();
              recipe.Set( r, r.CanCreate( _backpackStorage.Cells ) );
              recipe.InteractableComponent.SetComponentUid( $"Recipe{ingredient.Thing.Uid}" );
              // The lambda captures a per-iteration copy. Capturing i instead would make every
              // cell report the final count.
              int index = i;
              recipe.Listen( () => {
                               _onRecieptSelect.Invoke( index );
                             } );
            }
          else
            {
              Ingredient ingredient = r.Result[0];
              recipe.Set( r, r.CanCreate( _backpackStorage.Cells ) );
              recipe.InteractableComponent.SetComponentUid( $"Recipe{ingredient.Thing.Uid}" );
              int index = i;
              recipe.Listen( () => {
                               _onRecieptSelect.Invoke( index );
                             } );
              // Reused cells may have been hidden by an earlier call that had fewer recipes.
              recipe.gameObject.SetActive(true);
            }

          _stationRecipies[i] = recipe;
          ++i;
        }

      // Hides the cached cells beyond the current recipe count so that stale recipes stay
      // invisible.
      if ( i < _stationRecipies.Length )
        {
          for ( int j = i; j < _stationRecipies.Length; j++ )
            {
              UIRecipieCell recipe = _stationRecipies[j];
              recipe.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Pairs _recipies[i] with _stationRecipies[i] by position, so it relies on OpenRecipiesPanel
    /// having been called with the same recipe array. Null references met here are logged instead
    /// of thrown.
    /// </summary>
    public void Refresh()
    {
        try
        {
            if ( RecipieWindowOpen )
            {
                int i = 0;
                foreach ( StationRecipe r in _recipies )
                {
                    _stationRecipies[i++].CanCreate( r.CanCreate( _backpackStorage.Cells ) );
                }
            }
        }
        catch ( NullReferenceException )
        {
            Debug.LogError($"[UIManufacturePanel][Refresh] Null exception" );
        }
      
    }

    /// <summary>
    /// The base call fills the input cells first. Then cell 0 of "Output" shows the first result's
    /// icon and amount and gets the uid "Output&lt;uid&gt;". ContainerListen must already have run
    /// for the output storage so that Cells, Interactable and _descriptions are filled.
    /// </summary>
    public override void OpenCraftWindow( StationRecipe reciept )
    {
      _recipiesPanel.SetActive( false );
      _stationPanel.SetActive( true );
      base.OpenCraftWindow( reciept );

      var output = GetConteiner( "Output" );
      var cell = output.Cells[0];
      var interactable = output.Interactable[0];

      _descriptions[output.Cells[0]].SetItem(reciept.Result[0].Item);
      var ingredient = reciept.Result[0];
      cell.SetBackground( ingredient.Item.Icon, ingredient.Amount.ToString() );
      interactable.SetComponentUid( $"Output{ingredient.Thing.Uid}" );
    }

    /// <summary>
    /// The time is formatted by the base Format, so 125 shows as "2:05". The progress value goes
    /// straight to the slider.
    /// </summary>
    public void Set( long time, float progress )
    {
      _timer.text = Format( time );
      _progress.value = progress;
    }

    public void HideRecipiesButton()
    {
      _reciepts.gameObject.SetActive( false );
    }
    
    public void ShowRecipiesButton()
    {
      if ( _reciepts == null )
        return;

      _reciepts.gameObject.SetActive( true );
    }
  }
  /// <summary>
  /// Reads Camera.main once at construction, so a camera swapped later is not picked up. UiPosition
  /// starts at the screen centre using integer division: a 1921×1080 screen gives (960, 540).
  /// </summary>
  public class UiPointer
  {
    private readonly Camera _uiCamera;

    public UiPointer()
    {
      _uiCamera = Camera.main;
      UiPosition = new Vector3( Screen.width / 2, Screen.height / 2 );
    }

    public Vector3 UiPosition { get; private set; }

    public Vector3 WorldToScreenPoint( Vector3 position )
    {
      return _uiCamera.WorldToScreenPoint( position );
    }

    /// <summary>
    /// Clamps each axis on its own. The Vector3 argument is a struct copy, so the caller's vector
    /// is unchanged. For example, (5, -2, 0) clamped to (0,0,0)–(3,3,3) gives (3, 0, 0).
    /// </summary>
    public static Vector3 ClampVector( Vector3 value, Vector3 min, Vector3 max )
    {
      value.x = Mathf.Clamp( value.x, min.x, max.x );
      value.y = Mathf.Clamp( value.y, min.y, max.y );
      value.z = Mathf.Clamp( value.z, min.z, max.z );

      return value;
    }
  }
}
