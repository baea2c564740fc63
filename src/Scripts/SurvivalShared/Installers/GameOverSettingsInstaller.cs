/*
 * Supplies asset references for the game-over scene from a ScriptableObject created through the
 * Settings menu. Plain data assets, the status settings and the shop cell prefabs are bound as
 * instances. Window prefabs go through BindWindow, so consumers of a window type receive an object
 * built from the prefab by UiControllerFactory, not the prefab itself. One Status is built and
 * bound for each entry of the status settings.
 */
using System;
using Acme.Gui;
using DefaultNamespace.ModernShop;
using DefaultNamespace.Survival.GameOver;
using DropContainers01.Resource;
using ModernShop.Cells;
using Survival.Drag;
using Survival.GameOver;
using Survival.Models;
using Survival.Scales.Statuses;
using Survival.Views;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Installers
{
    [CreateAssetMenu(menuName = "Settings/GameOver Settings", fileName = "GameOverSettings")]
    public class GameOverSettingsInstaller : ScriptableObjectInstaller<GameOverSettingsInstaller>
    {
        [SerializeField] private RespawnWindowView _respawn;
        [SerializeField] private UIBankView _bank;
        [SerializeField] private ModernShopView _modernShop;
        [SerializeField] private ModernShopData _modernShopData;
        [SerializeField] private UIPurchasePopup _uiPurchasePopup;
        [SerializeField] private SuperboxWindow _superbox;
        [SerializeField] private SuperboxWindowReceivePrize _superboxWindowReceivePrize;
        [SerializeField] private DropContainers _dropContainers;
        [SerializeField] private UIRegularIAPsPanel _iaPsPanel;
        [SerializeField] private PurchaseDonePopup _purchaseDone;
        [SerializeField] private StatisticsWindowView _statistics;
        [SerializeField] private UIAlertAttentionPopup _alertAttention;
        [SerializeField] private UIBackpackView _backpackView;
        [SerializeField] private UIHudStatusBar _statusBar;
        [SerializeField] private YesNoPopup _yesNoPopup;
        [SerializeField] private AudioMixer _audioMixer;
        [SerializeField] private PlayerLevels _levels;
        [SerializeField] private ExtendableBackpackSettings _backpackSettings;
        [SerializeField] private HintStatusView _hintStatusView;
        [SerializeField] private UIInfoWindowNoAdv _noAdvView;

        [Header("Inventory")]
        [SerializeField] private Items _items;

        [Header("Statuses")]
        [SerializeField] private StatusesSettings _statusesSettings;
        
        [Header("Modern Shop Cells")] 
        [SerializeField] private ModernShopBigCellView _bigCell;
        [SerializeField] private ModernShopSmallCellView _smallCell;
        [SerializeField] private ModernShopOneItemCellView _oneItemCell;
        [SerializeField] private ModernShopTimerCellView _timerCell;
        [SerializeField] private ModernShopAppwallCellView _appwallCell;
        [SerializeField] private ModerShopSuperBoxCellView _superBoxCell;
        [SerializeField] private ModernShopMockCellView _mockCell;

        public override void InstallBindings()
        {
            // These data assets are bound as they are, so any consumer of these types receives the
            // serialized object itself.
            Container.BindInstance(_audioMixer);
            Container.BindInstance(_levels);
            Container.BindInstance(_backpackSettings);
            
            BindWindow(_statistics);
            BindWindow(_respawn);
            BindWindow(_bank);
            BindWindow(_modernShop);
            BindWindow(_uiPurchasePopup);
            BindWindow(_superbox);
            BindWindow(_superboxWindowReceivePrize);
            
            Container.BindInstance(_modernShopData);
            Container.BindInstance(_dropContainers);
            
            BindWindow(_iaPsPanel);
            BindWindow(_purchaseDone);
            BindWindow(_alertAttention);
            BindWindow(_backpackView);
            BindWindow(_statusBar);
            BindWindow(_hintStatusView);
            BindWindow(_noAdvView);
            BindWindow(_yesNoPopup);
            
            Container.BindInstance(_statusesSettings);
            // Each entry becomes a separate Status binding of the same type. With several entries,
            // a plain Status injection is ambiguous and they can only be gathered as a list. An
            // empty Settings binds no Status at all.
            foreach (var setting in _statusesSettings.Settings)
                Container.BindInstance(new Status(setting));

            BindModernShopCells();
        }

        /// <summary>
        /// Cell view prefabs are bound as raw instances, not through BindWindow, so injecting them
        /// yields the serialized prefab itself.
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

        /// <summary>
        /// The first binding gives the raw prefab only to UiControllerFactory&lt;T&gt;. The second
        /// resolves T for everyone else through that factory once and caches the result. For
        /// example, a class injecting StatisticsWindowView receives the factory's product, while
        /// only the factory sees the serialized prefab.
        /// </summary>
        private void BindWindow<T>(T prefab) where T : UnityEngine.Object
        {
            Container.Bind<T>()
                .FromMethod(x => prefab)
                .WhenInjectedInto<UiControllerFactory<T>>();

            Container.Bind<T>()
                .FromFactory<UiControllerFactory<T>>()
                .AsSingle();
        }
    }
}
