/*
 * Base for station panels that show item cells grouped into named containers. Awake registers the
 * containers ("Input" here, more in subclasses). ContainerListen binds a storage to the container
 * named by the first dotted segment of the storage Uid, creating cell widgets, interactable
 * components and description components. After that, OpenCraftWindow shows a recipe's ingredients
 * in the input cells, and Refresh copies storage contents into the widgets. The panel also formats
 * countdown times and toggles the speed-up, no-internet and collect buttons.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers;
using Containers.Models;
using InteractableDescription.Views;
using InteractableInterface.Interfaces;
using InteractableInterface.StandartView;
using Survival.Controllers;
using Survival.Models;
using Survival.UIController;
using Survival.Widgets;
using Survival.Widgets.UI.Cells_Controllers;
using Things.Models;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Zenject;
using InteractableInterface.Signals;
using System;
using Survival.Widgets.UI.Button;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Survival.Views.Panels
{
  public abstract class UIStationAbstractPanel : AbstractPanel
  {
    [SerializeField]
    protected UIDragItemCell _cellInputPrefab;

    [SerializeField]
    protected UIDragContainerDisplay _gridInput;

    [Header( "----- Other Setting ------" )]
    [SerializeField]
    private Text _headerLabel;

    [SerializeField]
    protected Text _timeLable;

    [SerializeField]
    protected UISimpleInteractableButton _advertise;

    [Inject]
    private DiContainer _di;
    
    [Inject]
    protected UpdateInterfaceTree _interfaceUpdate;

    /// <summary>
    /// Maps each cell widget to its description component. ContainerListen fills it, and
    /// OpenCraftWindow reads it to show the item on each cell.
    /// </summary>
    protected Dictionary<UIDragItemCell, InteractableDescription.Views.ItemObjectFindDescription> _descriptions = new Dictionary<UIDragItemCell, ItemObjectFindDescription>();

    /// <summary>
    /// Keys are container names that match the first segment of a storage Uid, so "Input.x"
    /// resolves to "Input".
    /// </summary>
    protected Dictionary<string, Container> _containers = new Dictionary<string, Container>();

    [Header("Video Boost Button")]
    [SerializeField]
    private GameObject _noInternet;
    [SerializeField]
    private UISimpleButton _speedUp;

    private UIDragItem _dragItem;

    /// <summary>
    /// Registration happens here so the containers exist before any ContainerListen call.
    /// </summary>
    private void Awake()
    {
      ContainerRegister();
    }

    public virtual void ContainerRegister()
    {
      _containers.Add( "Input", new Container( _cellInputPrefab, _gridInput ) );
    }

    /// <summary>
    /// Protected setup for subclasses. The header is shown upper-cased.
    /// </summary>
    protected void Listen( string headerLabel, Action onCollect, UIDragItem dragItem, Action onSpeedUp )
    {
        _speedUp.Listen(onSpeedUp);
      _dragItem = dragItem;
      _headerLabel.text = headerLabel.ToUpper();
      _advertise.Listen(onCollect);
    }

    public void SetActiveCollect(bool active)
    {
        if ( active )
            _advertise.SetSpriteActive();
        else
            _advertise.SetSpriteDeactive();
    }

    /// <summary>
    /// Cell i shows consumed ingredient i, and cells beyond the recipe's ingredients are hidden. A
    /// null recipe hides all of them. For example, 4 input cells and 2 ingredients leave cells 2–3
    /// hidden. Needs a prior ContainerListen on the input storage for Cells, Interactable and
    /// _descriptions.
    /// </summary>
    public virtual void OpenCraftWindow( StationRecipe reciept )
    {
      var input = GetConteiner( "Input" );
      for ( int count = input.Cells.Length, i = 0; i < count; i++ )
        {
          UIDragItemCell cell = input.Cells[i];
          IInteractableComponent interactable = input.Interactable[i];

          if ( reciept != null && i < reciept.Consume.Length )
            {

                      _descriptions[input.Cells[i]].SetItem(reciept.Consume[i].Item);
                Ingredient ingredient = reciept.Consume[i];
              if ( !cell.gameObject.activeSelf )
                {
                  cell.gameObject.SetActive( true );
                }
                Debug.Log( $"[Station] Set background" );
              cell.SetBackground( ingredient.Item.Icon, ingredient.Amount.ToString() );
              // Replaces the numeric uid that ContainerListen gave this cell.
              interactable.SetComponentUid( $"Input{ingredient.Thing.Uid}" );
            }
          else
            {
              cell.gameObject.SetActive( false );
            }
        }
      _interfaceUpdate.Fire();
    }

    public override void Unlisten()
    {
      _speedUp.Unlisten();
      _advertise.Unlisten();
    }

    /// <summary>
    /// A lack of internet takes precedence: the speed-up button is hidden whatever show says.
    /// </summary>
    public virtual void ShowButtonSpeedUp(bool show, bool noInternet)
    {
        if ( noInternet )
        {
            _noInternet.SetActive( true );
            _speedUp.gameObject.SetActive( false );
        }
        else
        {
            _noInternet.SetActive( false );
            _speedUp.gameObject.SetActive( show );
        }
    }

    /// <summary>
    /// Resolves the container from the first non-empty dotted segment of the storage Uid. Unknown
    /// containers are ignored. Only indexes present in both the storage and the widgets are copied.
    /// </summary>
    public virtual void Refresh( IStorage storage )
    {
      if ( storage == null )
        return;

      string key = storage.Uid.Split( new[] { '.' }, StringSplitOptions.RemoveEmptyEntries )[0];
      Container input = GetConteiner( key );

      if ( input == null || input.Cells == null)
        return;

      for (int i = 0; i < storage.Cells.Length && i < input.Cells.Length; i++)
        {
          Refresh( storage.Cells[i], input.Cells[i] );
        }
    }

    /// <summary>
    /// A cell with no Thing clears the widget and its background. Otherwise, the widget takes the
    /// cell's item, background icon and selection state.
    /// </summary>
    private static void Refresh( Cell cell, UIDragItemCell widget )
    {
        if ( !widget )
        {
            Debug.LogError($"[UIStationAbstractPanel] can't refresh cause widget == null");
        }

        if ( cell == null )
        {
            Debug.LogError($"[UIStationAbstractPanel] can't refresh cause cell == null");
        }
        
        if ( cell.Thing == null )
        {
            widget.Clear();
            widget.ClearBackground();
            return;
        }

      widget.Set( cell );
      widget.SetBackground( cell.Thing.BackgroundIcon );

      if ( cell.Selected )
        {
          widget.Select();
        }
      else
        {
          widget.Deselect();
        }
    }
    
    public virtual void Set( long time )
    {
      _timeLable.text = Format( time );
    }

    /// <summary>
    /// Converts seconds to text. Below one minute only seconds are shown; otherwise it is
    /// minutes:seconds with two-digit seconds. 45 gives "45", 125 gives "2:05", and 600 gives
    /// "10:00".
    /// </summary>
    protected virtual string Format( long time )
    {
      long min = time / 60;
      long sec = time % 60;

      return min == 0L ? $"{sec}" : $"{min}:{(sec >= 10 ?  $"{sec}" : $"0{sec}")}";
    }

    /// <summary>
    /// Binds each storage cell to a widget in the matching container and attaches the interactable
    /// and description components. It then fires the interface update once at the end.
    /// </summary>
    public virtual void ContainerListen( Action<int, IStorage> onClick, Action<int, IStorage> onDrag, IStorage storage )
    {
      // Unlike Refresh and ContainerUnlisten, this split keeps empty entries, so a Uid that starts
      // with '.' yields an empty key and no container.
      string uid = storage.Uid.Split('.')[0];
      var container = GetConteiner( uid );
      if ( container == null )
        {
          Debug.LogErrorFormat( "[{0} container == null in ContainerListen] ", GetType() );
          return;
        }

      int cellsCount = storage.Cells.Length;
      // Existing widgets are kept only when the count matches. A new array holds only nulls, so
      // every cell is instantiated again.
      if ( container.Cells == null
           || container.Cells.Length != cellsCount )
        container.Cells = new UIDragItemCell[cellsCount];


      // Always rebuilt, because the interactable components are fetched or added again below for
      // every cell.
      container.Interactable = new IInteractableComponent[cellsCount];

      for ( int i = 0; i < cellsCount; i++ )
        {
          int localIndex = i;
          UIDragItemCell cell = null;
          if ( container.Cells[i] == null )
            {
              if ( container.CellPrefab == null )
                {
                    // Builds a dotted hierarchy path for the log, walking up from this object and
                    // stopping below the root. For Canvas/Station/Panel this gives
                    // "Station.Panel.".
                    GameObject itObject = this.gameObject;
                    string path = string.Empty;
                    do
                    {
                        path = $"{itObject.name}." + path;
                        itObject = itObject.transform.parent.gameObject;
                    } while ( itObject.transform.parent != null );

                    Debug.LogErrorFormat( "[{0}] on {1} UIDragItemCell prefab is null", GetType(), path );
                }
              else
                {
                  cell = Instantiate( container.CellPrefab, container.CellsGrid.transform );
                  container.Cells[i] = cell;
                }
            }
          else
            {
              cell = container.Cells[i];
            }

        IInteractableComponent interactableComponent;

            // Only the "Output" container gets the output component; every other container gets
            // the input component. Each component is added and injected only once per cell object.
            if (uid == "Output")
            {
                var output = cell.gameObject.GetComponent<InteractableComponentStationOutput>();
                if (output == null)
                {
                    output = cell.gameObject.AddComponent<InteractableComponentStationOutput>();
                    _di.Inject( output );
                }
                interactableComponent = output;
            }
            else
            {
                var inputComponent = cell.gameObject.GetComponent<InteractableComponentStationInput>();
                if (inputComponent == null)
                {
                    inputComponent = cell.gameObject.AddComponent<InteractableComponentStationInput>();
                    _di.Inject( inputComponent );
                }
                interactableComponent = inputComponent;
            }

            ItemObjectFindDescription description = cell.gameObject.GetComponent<ItemObjectFindDescription>();
            if (description == null)
            {
                description = cell.gameObject.AddComponent<ItemObjectFindDescription>();
                _di.Inject( description );
            }

         // A provisional uid equal to the cell index, such as "0" or "1". OpenCraftWindow later
         // overwrites it with an ingredient-based uid.
         interactableComponent.SetComponentUid(i.ToString());

          cell.Listen( localIndex, onClick, onDrag, _dragItem, storage );
        _descriptions[container.Cells[i]] = description;
            container.Interactable[i] = interactableComponent;
        }

        _interfaceUpdate.Fire();
    }

    /// <summary>
    /// Looks up the container the same way Refresh does and stops listening on every cell it holds.
    /// </summary>
    public virtual void ContainerUnlisten( IStorage storage )
    {
      string key = storage.Uid.Split( new[] { '.' }, StringSplitOptions.RemoveEmptyEntries )[0];
      Container container = GetConteiner( key );
      foreach ( var t in container.Cells )
        {
          t.Unlisten();
        }
    }
    /// <summary>
    /// Returns null for an unregistered name, and callers check for that.
    /// </summary>
    protected Container GetConteiner( string uid )
    {
      if ( !_containers.ContainsKey( uid ) )
        return null;

      return _containers[uid];
    }

    /// <summary>
    /// Holds one named group of cells. The prefab and grid are fixed at construction, while Cells
    /// and Interactable are filled by ContainerListen. The private parameterless constructor means
    /// a Container can only be built with both values.
    /// </summary>
    protected class Container
    {
      public UIDragItemCell CellPrefab;
      public UIDragItemCell[] Cells;
        public IInteractableComponent[] Interactable;
      public UIDragContainerDisplay CellsGrid;

      private Container() { }
      public Container( UIDragItemCell cellPrefab, UIDragContainerDisplay cellsGrid )
      {
        CellPrefab = cellPrefab;
        CellsGrid = cellsGrid;
      }
    }
  }
}
