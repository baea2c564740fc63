/*
 * Wires prefab references, assigned in the Inspector on this asset, into the Zenject container so
 * that windows, HUD panels, popups and scene helpers can be injected by type. InstallBindings is
 * the single entry point. It binds the modern shop cell prefabs as plain instances, then hands
 * each window-like field to one of two inherited helpers, BindControllWindow or
 * BindInterfaceWindow, and binds a few helpers directly with Zenject calls. Which helper a field
 * gets is chosen field by field, not by its Inspector group. The fields hold no runtime state;
 * they are read only while bindings are installed.
 */
using InteractionObjects.LongUnlock;
using InteractionObjects.Windows.View;
using InteractableInterface.View;
using Plugins.Extensions.CrossPromoModule.CrossPromoWindow;
using Construct.Model;
using DamageSystem.HealthBar;
using DefaultNamespace.ModernShop;
using DefaultNamespace.NewYear;
using DefaultNamespace.NewYear.InfoPop;
using DefaultNamespace.NewYear.Popup;
using DefaultNamespace.Survival.Days;
using DefaultNamespace.TimeOffers;
using EnemyNotificationSystem.Static;
using Markers;
using ModernShop.Cells;
using Other;
using Quests.UI;
using Stories01.Views;
using Survival.Controllers;
using Survival.Controllers.Processes.Windows.BuyMore;
using Survival.Controllers.Windows.NeedMore;
using Survival.Drawers;
using Survival.Hints;
using Survival.Islands.View;
using Survival.Islands.View.Windows.View;
using Survival.Map;
using Survival.Scales.UI;
using Survival.SpecialOfferModul;
using Survival.Views;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using UnityEngine;
using Zenject;
using UIBackpackInfoPanel = Survival.Views.UIPanels.UIBackpackInfoPanel;
using UIBankView = Survival.Views.UIView.UIBankView;
using UIQuestsView = Survival.Views.UIView.UIQuestsView;
using UIPrivacyUpdateView = Survival.Views.UIView.UIPrivacyUpdateView;

namespace Installers
{
    /// <summary>
    /// CreateAssetMenu only works on ScriptableObject types, so this installer lives as an asset
    /// created from the Assets menu under Survival/Settings, with PrefabsInstaller as the default
    /// file name. Each created asset holds its own set of prefab references.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/Settings", fileName = "PrefabsInstaller")]
    public class PrefabsInstaller : BaseViewInstaller
    {
        /// <summary>
        /// Header only groups fields in the Inspector and has no effect on binding, which
        /// InstallBindings decides per field. Each field starts null and must be assigned on the
        /// asset for its binding to have a prefab to work with.
        /// </summary>
        [Header("Windows")]
        [SerializeField] private HudPanelView _hudPanel = null;
        [SerializeField] private UIBackpackView _backpack = null;
        [SerializeField] private UICraftingView _crafting = null;
        [SerializeField] private UICraftUpgradableView _craftUpgradable = null;
        [SerializeField] private UIHudQuestPanel _questPanel = null;
        [SerializeField] private UINewQuestsPanel _newQuestPanel = null;
        [SerializeField] private UIUpdatesAnnounceView _updatesAnounce = null;
        [SerializeField] private UIPrivacyUpdateView _privacyUpdate = null;
        [SerializeField] private CrossPromoWindowView _crossPromo = null;
        [SerializeField] private UIHudMarkerView _hudMarker = null;
        [SerializeField] private UIHealthBarView _healthBar = null;
        [SerializeField] private UIPauseView _pause = null;
        [SerializeField] private UIThirstHungerAlertView _thirstHungerAlert = null;
        [SerializeField] private UIHpAlertView _hpAlertView = null;
        [SerializeField] private UIAlertPopup _alertPopup = null;
        [SerializeField] private UIVideoUnavailablePopup _videoUnavailable = null;
        [SerializeField] private UIItemFindOnMapPopup _itemFindOnMapPopup = null;
        [SerializeField] private UIGoToStatusStoragePopup _goToStatusStoragePopup = null;
        [SerializeField] private PurchaseDonePopup _purchasePopup = null;
        [SerializeField] private YesNoPopup _yesNoPopup = null;
        [SerializeField] private UIConstructionUpgradePopup _constructionUpgradePopup = null;
        [SerializeField] private UIItemsPurchasePopup _itemsPurchasePopup = null;
        [SerializeField] private UIItemPurchseWithVideoPopup _itemsPurchaseWithVideoPopup = null;
        [SerializeField] private NewYearItemPurchaseView _newYearItemPurchase = null;
        [SerializeField] private UIVideoForDublons _videoForDublons = null;
        [SerializeField] private SpeedUpPopup _speedUpPopup = null;
        [SerializeField] private ChangeNamePopup _changeNamePopup = null;
        [SerializeField] private UINotEnoughSpacePopup _notEnoughSpacePopup = null;
        [SerializeField] private UIStaticENSPanel _staticEnsPanel = null;
        [SerializeField] private UIAlertAttentionPopup _alertAttentionPopup = null;
        [SerializeField] private UIBackToRaftPopup _backToRaftPopup = null;
        [SerializeField] private UIExitFromGameView _exitFromGame = null;
        [SerializeField] private UIDoubleRewardView _doubleRewardView = null;
        [SerializeField] private UIDublonChestOpenView _dublonChestOpen = null;
        [SerializeField] private UIArmyBoxOpenView _armyBoxOpen = null;
        [SerializeField] private UIMainBoxOpenView _mainBoxOpen = null;
        [SerializeField] private UILotteryBoxWindow _lotteryBox = null;
        [SerializeField] private UIMainBoxPrizeOpen _mainBoxPrizeOpen = null;
        [SerializeField] private StorieWindowView _storieWindow = null;
        [SerializeField] private UIBackpackInfoPanel _backpackInfoPanel = null;
        [SerializeField] private NeedMoreProcessesView _needMoreProcesses = null;
        [SerializeField] private NeedMoreProcessesView2 _needMoreProcesses2 = null;
        [SerializeField] private BuyMoreView _buyMoreView = null;
        [SerializeField] private UIBankView _bankView = null;
        [SerializeField] private UIQuestsView _questsView = null;
        [SerializeField] private UISpecialOffer _specialOffer = null;
        [SerializeField] private NewYearWindowView _newYearWindow = null;
        [SerializeField] private NewYearInfoWindowView _newYearInfoWindow = null;
        [SerializeField] private HintStatusView _hintStatusView = null;
        [SerializeField] private DaysView _daysView = null;
        [SerializeField] private SuperboxWindow _superbox = null;
        [SerializeField] private SuperboxWindowReceivePrize _superboxWindowReceivePrize = null;
        [SerializeField] private SandboxWindow _sandboxWindow = null;
        [SerializeField] private LongUnlockDonePopupWindow _longUnlockDone = null;

        /// <summary>
        /// The first three fields here go through BindControllWindow together with _hudPanel.
        /// _statusHealthBar is bound further down with BindInterfaceWindow instead.
        /// </summary>
        [Header(" Player Interface ")]
        [SerializeField] private UIHudControlsPanel _hudControls = null;
        [SerializeField] private UIHudDamagePanel _hudDamage = null;
        [SerializeField] private UIHudBeltPanel _hudBelt = null;
        [SerializeField] private UIHudStatusBar _statusHealthBar = null;

        /// <summary>
        /// Most of these panels use BindInterfaceWindow. _recipesUpgradable, _craftRecipesStudied
        /// and _hudQuestPanel are routed through BindControllWindow, and _hudQuestPanel is bound
        /// with the HUD pieces at the start of InstallBindings rather than with the rest of this
        /// group.
        /// </summary>
        [Header("Panels")]
        [SerializeField] private UIUnknownContainer _uiUnknownContainer = null;
        [SerializeField] private UIInventoryPanelExtendable _inventoryExtendable = null;
        [SerializeField] private UIChestPanelExtendable _chestExtendable = null;
        [SerializeField] private UIDragItem _dragItem = null;
        [SerializeField] private UIDropContainerPanel _dropContainer = null;
        [SerializeField] private UIDropContainerClosedPanel _dropContainerClosed = null;
        [SerializeField] private UIManufacturePanel _manufacture = null;
        [SerializeField] private UIStationBonfirePanel _stationBonfire = null;
        [SerializeField] private UIStationUpgradablePanel _stationUpgradable = null;
        [SerializeField] private UIStatusStoragePanel _statusStorage = null;
        [SerializeField] private UIUpgradeStationPanel _upgradePanel = null;
        [SerializeField] private VideoOrDublonsPopup _videoOrDublonsPopup = null;
        [SerializeField] private UIFabricPanel _fabric = null;
        [SerializeField] private UICollectorPanel _collector = null;
        [SerializeField] private UIRecipesPanel _recipes = null;
        [SerializeField] private UIRecipesUpgradablePanel _recipesUpgradable = null;
        [SerializeField] private UICraftRecipesStudiedPanel _craftRecipesStudied = null;
        [SerializeField] private UICraftInfoPanel _craftInfo = null;
        [SerializeField] private UICraftStudiedInfoPanel _craftStudiedInfo = null;
        [SerializeField] private UIInventoryInfoPanelNEW _inventoryInfoNEW = null;
        [SerializeField] private UIChristmasPanel _christmas = null;
        [SerializeField] private UIConsoleView _console = null;
        [SerializeField] private UIRegularIAPsPanel _regularIaPsPanel = null;
        [SerializeField] private ModernShopView _modernShop = null;
        [SerializeField] private UIPurchasePopup _uiPurchasePopup = null;
        [SerializeField] private SpecialOfferIconPanel _specialOfferIcon = null;
        [SerializeField] private TimeOfferIconPanel _timeOfferIconPanel = null;
        [SerializeField] private UIInfoWindowNoAdv _infoWindowNoAdv = null;
        [SerializeField] private UINewHudQuestPanel _hudQuestPanel = null;
        [SerializeField] private UILongUnlockPanel _longUnlockPanel = null;
        [SerializeField] private UiEffectPanel _uiEffectPanel = null;

        /// <summary>
        /// The Sun binding in InstallBindings looks the component up among objects already in the
        /// scene hierarchy rather than instantiating the prefab assigned here.
        /// </summary>
        [Header("Environment")]
        [SerializeField] private Sun _sun = null;

        /// <summary>
        /// Most helpers in this group are bound directly with FromComponentInNewPrefab. _shading,
        /// _levelUp and _fishingBobber go through BindInterfaceWindow instead, and _opening is also
        /// registered under its interfaces.
        /// </summary>
        [Header("Other")]
        [SerializeField] private HookDrawer _hook = null;
        [SerializeField] private FishingDrawer _fishing = null;
        [SerializeField] private UIFishingBobber _fishingBobber = null;
        [SerializeField] private InteractableView _interactableView = null;
        [SerializeField] private InteractableSelecterInventory _inventorySelecter = null;
        [SerializeField] private WoodChop _woodChop = null;
        [SerializeField] private Boat _boat = null;
        [SerializeField] private Shading _shading = null;
        [SerializeField] private Opening _opening = null;
        [SerializeField] private LevelUp _levelUp = null;

        /// <summary>
        /// All three map views go through BindInterfaceWindow, with _map bound early among the
        /// popups and the other two in their own block.
        /// </summary>
        [Header("Map")]
        [SerializeField] private LocationsView _locationsView = null;
        [SerializeField] private MapView _map = null;
        [SerializeField] private UIRewardView _rewardView = null;

        [Header("Island Windows")]
        [SerializeField] private NoBoatWindow _noBoatWindow = null;
        [SerializeField] private NeedWaterFoodWindow _needWaterFoodWindow = null;
        [SerializeField] private SwimToIslandWindow _swimToIslandWindow = null;
        [SerializeField] private SwimIslandWindow _swimIslandWindow = null;
        [SerializeField] private IslandConditionsView _islandConditions = null;
        
        /// <summary>
        /// These cell prefabs are bound as the asset references themselves through BindInstance,
        /// not instantiated. Whatever injects one of these types receives the prefab asset, not a
        /// live scene object.
        /// </summary>
        [Header("Modern Shop Cells")]
        [SerializeField] private ModernShopBigCellView _bigCell = null;
        [SerializeField] private ModernShopSmallCellView _smallCell = null;
        [SerializeField] private ModernShopOneItemCellView _oneItemCell = null;
        [SerializeField] private ModernShopTimerCellView _timerCell = null;
        [SerializeField] private ModernShopAppwallCellView _appwallCell = null;
        [SerializeField] private ModerShopSuperBoxCellView _superBoxCell = null;
        [SerializeField] private ModernShopMockCellView _mockCell = null;

        /// <summary>
        /// Zenject calls this while installing the container; it only registers bindings. The
        /// direct AsSingle bindings below create their objects when first resolved, except Sun,
        /// which is marked NonLazy.
        /// </summary>
        public override void InstallBindings()
        {
            // Shop cells are registered as raw prefab instances before any window binding, through
            // a separate helper because they use BindInstance rather than either window helper.
            BindModernShopCells();
            
            // These HUD pieces go through the inherited BindControllWindow helper. Check what it
            // does before moving a field to BindInterfaceWindow, because the two helpers are not
            // interchangeable calls.
            BindControllWindow(_hudPanel);
            BindControllWindow(_hudControls);
            BindControllWindow(_hudDamage);
            BindControllWindow(_hudBelt);
            BindControllWindow(_hudQuestPanel);

            // From here on most views use BindInterfaceWindow. The interleaved BindControllWindow
            // calls are the construction upgrade and item purchase popups, video-for-dublons, the
            // story, need-more and buy-more windows, two recipe panels and the hint status view.
            BindInterfaceWindow(_updatesAnounce);
            BindInterfaceWindow(_privacyUpdate);
            BindInterfaceWindow(_crossPromo);
            BindInterfaceWindow(_questPanel);
            BindInterfaceWindow(_newQuestPanel);
            BindInterfaceWindow(_hudMarker);
            BindInterfaceWindow(_map);
            BindInterfaceWindow(_doubleRewardView);
            BindInterfaceWindow(_crafting);
            BindInterfaceWindow(_craftUpgradable);
            BindInterfaceWindow(_backpack);
            BindInterfaceWindow(_pause);
            BindInterfaceWindow(_thirstHungerAlert);
            BindInterfaceWindow(_hpAlertView);
            BindInterfaceWindow(_alertPopup);
            BindInterfaceWindow(_videoUnavailable);
            BindInterfaceWindow(_itemFindOnMapPopup);
            BindInterfaceWindow(_goToStatusStoragePopup);
            BindInterfaceWindow(_purchasePopup);
            // _constructionUpgradePopup uses BindControllWindow even though it sits among popups
            // bound with BindInterfaceWindow.
            BindControllWindow(_constructionUpgradePopup);
            BindInterfaceWindow(_yesNoPopup);
            BindControllWindow(_itemsPurchasePopup);
            BindControllWindow(_itemsPurchaseWithVideoPopup);
            BindControllWindow(_videoForDublons);
            BindInterfaceWindow(_speedUpPopup);
            BindInterfaceWindow(_changeNamePopup);
            BindInterfaceWindow(_notEnoughSpacePopup);
            BindInterfaceWindow(_staticEnsPanel);
            BindInterfaceWindow(_daysView);
            BindInterfaceWindow(_superbox);
            BindInterfaceWindow(_superboxWindowReceivePrize);
            BindInterfaceWindow(_sandboxWindow);
            BindInterfaceWindow(_longUnlockDone);

            // _alertAttentionPopup is declared with the other popups, but it is bound here after
            // the long-unlock window, just before a run of BindControllWindow calls.
            BindInterfaceWindow(_alertAttentionPopup);
            // The story, need-more and buy-more windows form a consecutive run of
            // BindControllWindow calls.
            BindControllWindow(_storieWindow);
            BindControllWindow(_needMoreProcesses);
            BindControllWindow(_needMoreProcesses2);
            BindControllWindow(_buyMoreView);
            BindInterfaceWindow(_bankView);
            BindInterfaceWindow(_questsView);

            // This block covers inventory, container, crafting and shop panels. _recipesUpgradable
            // and _craftRecipesStudied are the only two in it routed through BindControllWindow.
            BindInterfaceWindow(_uiUnknownContainer);
            BindInterfaceWindow(_inventoryExtendable);
            BindInterfaceWindow(_chestExtendable);
            BindInterfaceWindow(_dragItem);
            BindInterfaceWindow(_dropContainer);
            BindInterfaceWindow(_dropContainerClosed);
            BindInterfaceWindow(_manufacture);
            BindInterfaceWindow(_stationBonfire);
            BindInterfaceWindow(_stationUpgradable);
            BindInterfaceWindow(_statusStorage);
            BindInterfaceWindow(_upgradePanel);
            BindInterfaceWindow(_videoOrDublonsPopup);
            BindInterfaceWindow(_collector);
            BindInterfaceWindow(_fabric);
            BindInterfaceWindow(_longUnlockPanel);
            BindInterfaceWindow(_uiEffectPanel);
            BindInterfaceWindow(_recipes);
            BindControllWindow(_recipesUpgradable);
            BindControllWindow(_craftRecipesStudied);
            BindInterfaceWindow(_craftInfo);
            BindInterfaceWindow(_craftStudiedInfo);
            BindInterfaceWindow(_inventoryInfoNEW);
            BindInterfaceWindow(_christmas);
            BindInterfaceWindow(_dublonChestOpen);
            BindInterfaceWindow(_armyBoxOpen);
            BindInterfaceWindow(_mainBoxOpen);
            BindInterfaceWindow(_lotteryBox);
            BindInterfaceWindow(_mainBoxPrizeOpen);
            BindInterfaceWindow(_regularIaPsPanel);
            BindInterfaceWindow(_modernShop);
            BindInterfaceWindow(_uiPurchasePopup);
            BindInterfaceWindow(_fishingBobber);

            // The status health bar is bound here rather than with the HUD pieces at the top, and
            // through BindInterfaceWindow rather than BindControllWindow.
            BindInterfaceWindow(_statusHealthBar);
            BindInterfaceWindow(_healthBar);
            BindInterfaceWindow(_console);
            BindInterfaceWindow(_backpackInfoPanel);

            // The map-related views and the return and exit prompts all use BindInterfaceWindow.
            BindInterfaceWindow(_locationsView);
            BindInterfaceWindow(_rewardView);
            BindInterfaceWindow(_backToRaftPopup);
            BindInterfaceWindow(_exitFromGame);

            // The island travel and condition windows are all bound through BindInterfaceWindow.
            BindInterfaceWindow(_noBoatWindow);
            BindInterfaceWindow(_needWaterFoodWindow);
            BindInterfaceWindow(_swimToIslandWindow);
            BindInterfaceWindow(_swimIslandWindow);
            BindInterfaceWindow(_islandConditions);

            // The offer icons, the no-ads info window and the seasonal windows and purchase view
            // use BindInterfaceWindow.
            BindInterfaceWindow(_specialOfferIcon);
            BindInterfaceWindow(_timeOfferIconPanel);
            BindInterfaceWindow(_infoWindowNoAdv);
            BindInterfaceWindow(_newYearWindow);
            BindInterfaceWindow(_newYearInfoWindow);
            BindInterfaceWindow(_newYearItemPurchase);

            // _hintStatusView is the last view routed through BindControllWindow.
            BindControllWindow(_hintStatusView);

            // _levelUp sits in the Other group but is bound like a window, through
            // BindInterfaceWindow.
            BindInterfaceWindow(_levelUp);

            // FromComponentInNewPrefab instantiates a copy of the assigned prefab and binds the
            // matching component on that copy. AsSingle keeps that one copy for every injection in
            // this container, created the first time something asks for it.
            Container.Bind<InteractableView>().FromComponentInNewPrefab(_interactableView).AsSingle();
            Container.Bind<WoodChop>().FromComponentInNewPrefab(_woodChop).AsSingle();
            Container.Bind<Boat>().FromComponentInNewPrefab(_boat).AsSingle();
            // _shading sits among the direct binds but goes through the inherited window helper,
            // like the views above.
            BindInterfaceWindow(_shading);
            Container.Bind<InteractableSelecterInventory>().FromComponentInNewPrefab(_inventorySelecter).AsSingle();
            Container.Bind<HookDrawer>().FromComponentInNewPrefab(_hook).AsSingle();
            Container.Bind<FishingDrawer>().FromComponentInNewPrefab(_fishing).AsSingle();
            // NonLazy makes Zenject resolve Sun as soon as the container is built instead of
            // waiting for a first injection. The lookup searches existing scene objects, so a Sun
            // component has to be present in the hierarchy.
            Container.Bind<Sun>().FromComponentInHierarchy().AsSingle().NonLazy();
            // BindInterfacesAndSelfTo also registers Opening under each interface it implements,
            // which is how Zenject picks it up for lifecycle interfaces such as IInitializable if
            // it implements them. Its instance comes from a new copy of the _opening prefab.
            Container.BindInterfacesAndSelfTo<Opening>().FromComponentInNewPrefab(_opening).AsSingle();
        }

        /// <summary>
        /// Binds the seven shop cell prefabs under their own concrete types, so each type maps to
        /// exactly one asset. Adding a second field of an already bound type here would make
        /// single-value injection of that type ambiguous.
        /// </summary>
        private void BindModernShopCells()
        {
            Container.BindInstance(_bigCell);
            Container.BindInstance(_smallCell);
            Container.BindInstance(_oneItemCell);
            Container.BindInstance(_timerCell);
            Container.BindInstance(_appwallCell);
            Container.BindInstance(_superBoxCell);
            Container.BindInstance(_mockCell);
        }
    }
}
