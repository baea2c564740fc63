/*
 * Works as a dispatcher over several child description panels. LateStart injects dependencies into
 * each serialized child. Init picks one child by ItemDescriptionType, builds its title, texts,
 * effects and callbacks from localization, item data and the current selection, then initializes
 * it. The chosen child is kept in _currentActive and returned to the caller. Hide closes that
 * child, deactivates this object and runs the callback given to Init, so hiding the container also
 * hides whichever panel it opened.
 */
using System;
using System.Linq;
using Acme.Localization.Controllers;
using Containers;
using Containers.Controllers;
using InteractableDescription.Enums;
using Repair;
using Survival.Controllers;
using Survival.Widgets.UI.Arrow;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Survival.GlobalMap;
using Survival.Views;
using Survival.Models;

namespace InteractableDescription.Views
{
    public class ItemDescriptionView : BaseDescription
    {        
        [Inject(Id = "belt")]
        private IStorage _beltStorage;
        
        [Inject]
        private LocalizationManager _localization;

        [Inject]
        private DiContainer _di;
        
        [Inject]
        private Things.Models.Items _items;

        [Inject]
        private SelectionManager _selectionManager;

        [Inject]
        private PlayerPositionManager _playerPositionManager;

        [Inject]
        private Survival.Models.Stations _stations;

        [Inject]
        private StationManager _stationManager;

        [Inject]
        private HudControlsManager _hudControlsManager;

        [Inject]
        private RepairManager _repairManager;

        [Inject]
        private Survival.Signals.PutInPlayer _putInPlayer;        

        [Inject]
        private Survival.Scales.DataBase.EffectsData _effectData;

        [SerializeField]
        private ItemDescription _itemDescription;
        
        [SerializeField]
        private FoodDescription _foodDescription;
        
        [SerializeField]
        private ToolsDescription _toolsDescription;        
        
        [SerializeField]
        private ToolsDescriptionBroken _toolsDescriptionBroken;        
        
        [SerializeField]
        private StationDescription _stationDescription;

        [SerializeField]
        private StationDescriptionConstruct _stationDescriptionConstruct;

        [SerializeField]
        private ItemFindDescription _itemFindDescription;

        [SerializeField]
        private ClothDescription _clothDescription;
        
        private Action _onHide;
        private BaseDescription _currentActive;

        public override DescriptionType Type 
        {
            get { return DescriptionType.Item; }
        }

        /// <summary>
        /// The child panels are serialized references, so their [Inject] fields are filled only by
        /// these calls. Any child used before this runs would still have null injected fields.
        /// </summary>
        protected override void LateStart()
        {
            _di.Inject(_itemDescription);
            _di.Inject(_foodDescription);
            _di.Inject(_toolsDescription);
            _di.Inject(_toolsDescriptionBroken);
            _di.Inject(_stationDescription);
            _di.Inject(_stationDescriptionConstruct);
            _di.Inject(_itemFindDescription);
            _di.Inject(_clothDescription);
        }

        /// <summary>
        /// Refreshing is just a full hide, which also runs the current onHide callback.
        /// </summary>
        public void Refresh ()
        {
            Hide ();
        }

        /// <summary>
        /// Returns a craft action only when the player is on an island, the uid is a known item,
        /// and some station has a recipe whose results include that item. Otherwise it returns
        /// null, which hides the Make button downstream. If no station with that uid exists in the
        /// scene, the action opens the craft view for it; if one exists, the action opens that
        /// station through the StationManager with the item uid.
        /// </summary>
        private Action Make (string uid)
        {          
            if (_playerPositionManager.PlayerPosition.State == Survival.GlobalMap.Data.Position.Island)
            {
                if (_items.List.Find (i => i.Uid.Uid == uid) != null)
                {
                    // Only the first station in the list with a matching recipe result is used.
                    Survival01.Station station = _stations.List.Find (s => s.Recipes.FirstOrDefault (r => r.Result.FirstOrDefault (i => i.Item.Uid.Uid == uid) != null) != null);

                    if (station != null)
                    {
                        string stationName=station.Uid;
                        if (_stationManager.FindStations (stationName).Count == 0)
                        { 
                            return () => _hudControlsManager.CraftOpen(stationName); 
                        }
                        else
                        {
                            return () => _stationManager.Open (stationName, uid);
                        }
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Shows this container first, then fills one child. Any exception thrown while building
        /// the child is caught and logged with uid and icon. The method then returns whatever
        /// _currentActive held at that point, which may be null or a child that was chosen but not
        /// filled.
        /// </summary>
        public BaseDescription Init(ItemDescriptionType type, string uid, string icon, RectTransform target, bool isForUse = false, Action onHide = null, bool moveable = false)
        {
            try
            {
                _onHide = onHide;
                Active();

                // Every type uses the upper-cased Name entry as its title.
                string title = _localization.Get(uid, "Name").ToUpper();

                string background
                    = _items.Get(uid).BackgroundIcon;

                Action make
                    = Make(uid);

                switch (type)
                {
                    case ItemDescriptionType.Item:
                    {
                        _currentActive = _itemDescription;
                                
                        var itemName = _localization.Get(uid, "Description");
                        var itemDescription = _localization.Get(uid, "Description2", true);
                        // If the lookup returns the text "Exception", the title stands in for the
                        // second description.
                        itemDescription = itemDescription == "Exception" ? title : itemDescription;

                        // Items can always be dropped and get the computed make action. No hide,
                        // repair or equip callbacks are passed, so the child's own close callback
                        // stays empty.
                        _itemDescription.Init(title, itemName, itemDescription, icon, background, target, true, make, null, false, null, null);
                    } break;

                    case ItemDescriptionType.Food:
                    {
                        _currentActive = _foodDescription;
                        
                        var foodEffects = _effectData.GetWindowView(uid);
                        var foodDescription = _localization.Get(uid, "Description");

                        _foodDescription.Init(title, foodDescription, icon, target, foodEffects, isForUse);
                    } break;

                    case ItemDescriptionType.Station:
                    {
                        _currentActive = _itemDescription;

                        var stationDescription = _localization.Get(uid, "Description");
                        var stationAvailable = _localization.Get("Interface.Station.Available");

                        // Stations reuse the item panel, with a fixed "available" line as the
                        // second text. No onMake is passed, so Make stays hidden.
                        _itemDescription.Init(title, stationDescription, stationAvailable, icon, background, target, true);
                    } break;

                    case ItemDescriptionType.Tools:
                    {
                        _currentActive = _itemDescription;
                        var description = _localization.Get(uid, "Description");
                        // Hook and MetalHook cannot be dropped; every other tool can.
                        bool canDrop = uid != "Hook" && uid != "MetalHook";
                        Action onRepair = null;
                        Action onEquip = null;
                        
                        // With no selected cell there is no durability to check, so neither repair
                        // nor equip is offered.
                        if (_selectionManager.Selected == null)
                        {
                            _itemDescription.Init(title, description, title, icon, background, target, canDrop);
                        }
                        else
                        {
                            // Repair is offered when the cell is damaged but not at zero, for
                            // example DurabilityPercent 0.4 with Durability 12. A fully intact
                            // tool in the scene named "Game" gets Equip instead. A tool at
                            // Durability 0 gets neither. The lambdas read Selected when clicked,
                            // not at Init.
                            if (_selectionManager.Selected.DurabilityPercent < 1f && _selectionManager.Selected.Durability != 0)
                            {
                                onRepair = () => _repairManager.Open(_selectionManager.Selected);
                            } else if (SceneManager.GetActiveScene().name == "Game")
                            {
                                onEquip = () => _putInPlayer.Fire();
                            }

                            // Equip is passed only when the selection sits in a storage other than
                            // Equipment or Belt, so worn or belt items never show Equip. Repair is
                            // passed in both branches. A null container or storage takes the else
                            // branch.
                            if (_selectionManager.SelectedContainer?.Storage != null && _selectionManager.SelectedContainer.Storage.Uid != "Equipment"  && _selectionManager.SelectedContainer.Storage.Uid != "Belt")
                            {
                                _itemDescription.Init(title, description, title, icon, background, target, canDrop, null, null, false,  onRepair, onEquip);
                            }
                            else
                            {
                                _itemDescription.Init(title, description, title, icon, background, target, canDrop, null, null, false, onRepair);
                            }
                        }

                    } break;

                    case ItemDescriptionType.ItemFind:
                    {
                        _currentActive = _itemFindDescription;
                        var itemDescription = _localization.Get(uid, "Description");
                        // The find panel receives the same make action as plain items.
                        _itemFindDescription.Init(title, itemDescription, icon, background, target, make);
                    } break;

                    case ItemDescriptionType.Cloth:
                    {
                        _currentActive = _clothDescription;

                        var effects = _effectData.GetWindowView(uid);
                        Action onRepair = null;
                        Action onEquip = null;
                        
                        // Cloth follows the same selection, repair and equip rules as tools, but
                        // uses the cloth panel and the item's effect list.
                        if (_selectionManager.Selected == null)
                        {
                            _clothDescription.Init(title, _localization.Get(uid, "Description"), icon, target, effects, true);
                        }
                        else
                        {
                            if (_selectionManager.Selected.DurabilityPercent < 1f && _selectionManager.Selected.Durability != 0)
                            {
                                onRepair = () => _repairManager.Open(_selectionManager.Selected);
                            } else if (SceneManager.GetActiveScene().name == "Game")
                            {
                                onEquip = () => _putInPlayer.Fire();
                            }

                            if (_selectionManager.SelectedContainer?.Storage != null && _selectionManager.SelectedContainer.Storage.Uid != "Equipment" && _selectionManager.SelectedContainer.Storage.Uid != "Belt")
                            {
                                _clothDescription.Init(title, _localization.Get(uid, "Description"), icon, target, effects, true, null, false, onRepair, onEquip);
                            }
                            else
                            {
                                _clothDescription.Init(title, _localization.Get(uid, "Description"), icon, target, effects, true, null, false, onRepair);
                            }
                        }
                    } break;
              
                    default:
                        // An unknown type throws, and the catch below turns that into a log entry.
                        throw new ArgumentOutOfRangeException("type", type, null);
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("[{0}] Init exception. uid={1}, icon={2}. e = {3}", GetType(), uid, icon, e);
            }

            return _currentActive;
        }

        /// <summary>
        /// Only enables this GameObject, replacing the base activation.
        /// </summary>
        protected override void Active()
        {
            gameObject.SetActive(true);
        }
        
        /// <summary>
        /// _currentActive is cleared after it is hidden, so a second Hide does not hide the child
        /// again. _onHide is kept and runs on every call. The bool check is Unity's, so a destroyed
        /// child counts as absent.
        /// </summary>
        public override void Hide()
        {
            if (_currentActive)
            {
                _currentActive.Hide();    
                _currentActive = null;
            }

            gameObject.SetActive(false);

            if (_onHide != null)
            {
                _onHide.Invoke();  
            }
        }
    }
}
