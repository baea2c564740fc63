/*
 * Popup shown on an island that displays how many objects and containers it holds and can send the
 * player back to the raft. The return runs in two stages. The click closes the popup, disables the
 * scene's ExitFromScene, refreshes map markers and starts shading. Only when shading calls back
 * does OnReturn move the player, mark them off the island, regenerate and save the island and
 * renew floating items. A counter kept across returns throttles interstitial adverts.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using System;
using Construct;
using Construct.Controllers;
using DefaultNamespace;
using LoadLevelManager.Signals;
using LoadLevelManager;
using Savium;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Controllers.Providers;
using Survival.Controllers.Services;
using Survival.GlobalMap;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.View;
using Survival.Signals;
using Survival.Windows.Panels;
using Survival.Widgets;
using Garmerix;
using Construct.Bottom.Manager;
using Construct.Bottom.ToolBar.Panel;
using Construct.Model;
using Construct.Recipes;
using Survival.Models.Animal;
using Survival.Views;
using Survival.Views.UIView;
using InteractableInterface.Signals;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Survival.Windows
{
    public class BackToRaftPopupManager : AbstractWindowManager, IPopUp
    {
        private readonly UIBackToRaftPopup _view;
        private readonly OnBack _onBack;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly SpawingObjectsManagerForIsland _spawing;
        private readonly Builder _builder;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly AdvertiseShow _advertise;
        private readonly RenewSpawnFloatingItems _renew;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly Shading _shading;
        private readonly PlayerPositionManager _playerPositionManager;
        private readonly HudControlsManager _hudControlsManager;

        /// <summary>
        /// Counts returns to the raft for this manager's lifetime and drives the interstitial
        /// pattern.
        /// </summary>
        private int _countInterstitial;

        public BackToRaftPopupManager(UIBackToRaftPopup view, OnBack onBack, StatisticsAdd statisticsAdd,
            IslandsGenerator islandsGenerator, SpawingObjectsManagerForIsland spawing, Builder builder,
            Shading shading, UpdateInterfaceTree updateTree, AdvertiseShow advertise, RenewSpawnFloatingItems renew,
            AnalyticsRaft analyticsRaft, PlayerOnIsland playerOnIsland, PlayerPositionManager playerPositionManager, HudControlsManager hudControlsManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _statisticsAdd = statisticsAdd;
            _islandsGenerator = islandsGenerator;
            _spawing = spawing;
            _builder = builder;
            _shading = shading;
            _advertise = advertise;
            _renew = renew;
            _analyticsRaft = analyticsRaft;
            _playerOnIsland = playerOnIsland;
            _updateTree = updateTree;
            _advertise = advertise;
            _playerPositionManager = playerPositionManager;
            _hudControlsManager = hudControlsManager;
        }

        public override void Listen()
        {
            // Two view actions map to OnClose; the third starts the return.
            _view.Listen(OnClose, OnClose, OnBackToRaft);
        }

        private void OnClose()
        {
            _onBack.Fire();
            _updateTree.Fire();
        }

        public override void Show()
        {
            base.Show();
            _updateTree.Fire();

            // Without an island model, the counts and the open event are skipped, but the window
            // is still shown.
            if (_spawing.GetModel() == null)
                return;

            _view.SetCount(_spawing.GetSeeObjects(), _spawing.GetGeneratedCountContainers());
            _analyticsRaft.OnTutorialEvent("island.goback.window.open");
        }

        private void OnBackToRaft()
        {
            _analyticsRaft.OnTutorialEvent("island.goback.window.click");
            _analyticsRaft.OnIslandGoBack();
            Debug.Log("back");
            _onBack.Fire();
            Object.FindObjectOfType<ExitFromScene>().enabled = false;
            _islandsGenerator.UpdateMarkers();

            // Everything after the fade waits for the shading callback.
            _shading.ShowShading(OnReturn);
        }

        private void OnReturn()
        {
            Movement player = Object.FindObjectOfType<Movement>();
            if (player != null)
            {
                // Places the player one unit above a free ground or center section.
                player.transform.position =
                    _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;
            }
            else
            {
                Debug.LogErrorFormat("[{0}] can't find Movement", GetType());
            }

            _statisticsAdd.Fire("click.return.raft", 1);
            _analyticsRaft.OnTutorialEvent("raft.return");
            _playerPositionManager.BackToRaft();

            // The model's index is used both to mark the player as off that island and to choose
            // the island that is regenerated before saving.
            IslandModel island = _spawing.GetModel();
            _playerOnIsland.Fire(false, island.Index);
            _islandsGenerator.RegenerateIsland(island.Index);
            _islandsGenerator.Save();
            _renew.Fire();

            ShowInterstitial();
            _hudControlsManager.StartFlashing(true);
            _hudControlsManager.StartStopTraining();
        }

        private void ShowInterstitial()
        {
            _countInterstitial++;
            // Shows on returns 1, 2, 4, 6 and so on: counts 1 and 2 pass the first test, 3 fails
            // both tests, and 4 passes as even.
            if (_countInterstitial <= 2 || _countInterstitial % 2 == 0)
            {
                _advertise.ShowInterstitial("islandreturn", OnShowInterstitial);
            }
        }

        private void OnShowInterstitial()
        {
            _analyticsRaft.OnTutorialEvent("ad.Interstitial.second");
        }
    }
}
