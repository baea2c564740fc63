/*
 * Drives the window that offers a trip to an island. SetIslandManager must be called first,
 * because SetDescription and OnSwim read the stored IslandManager. SetDescription fills the
 * header, picture and the resources shown for that island, and SetParameters shows the cost. On
 * swim, thirst and hunger are compared with the cost. If either is short, the need window opens.
 * Otherwise the purchase flow is asked to remove the statuses, and its OnEnough callback closes
 * this window, destroys enemies, lowers both statuses and starts the trip with the cost's time.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DropContainers01.Resource;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Islands.Data;
using Survival.Islands.ResOnIsland.Model;
using Survival.Islands.View.Windows.View;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers
{
    public class SwimToIslandWindowManager : AbstractWindowManager,IPopUp
    {
        private readonly SwimToIslandWindow _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly DropContainers _dropContainers;
        private readonly IslandPrefabs _islands;
        private readonly EnemyFabric _enemyFabric;
        private readonly IslandRequired _islandRequired;
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly ItemsPurchase.Signals01.TryRemoveStatus01 _removeStatus;
        private readonly HudControlsManager _hudControlsManager;
        private readonly ResOnIslandData _resOnIslandData;
        private readonly IslandsEnvironmentObjects _islandsEnvironmentObjects;
        private IslandManager _island;

        /// <summary>
        /// Fired with this window's OnClose as CloseParent, so the need window can close this one
        /// as well.
        /// </summary>
        private OpenSignal<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model> _needWaterWindowManager;

        public SwimToIslandWindowManager(SwimToIslandWindow view, OnBack onBack, LocalizationManager localizationManager,
            IslandPrefabs islands, EnemyFabric enemyFabric, IslandRequired islandRequired, ICharacteristicManager characteristicsManager,
            DropContainers dropContainers, ItemsPurchase.Signals01.TryRemoveStatus01 removeStatus, HudControlsManager hudControlsManager,
            ResOnIslandData resOnIslandData, IslandsEnvironmentObjects islandsEnvironmentObjects, Acme.Gui.Controllers.WindowsController windows) : base(view)
        {
            _needWaterWindowManager = windows.Window<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model>();
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _dropContainers = dropContainers;
            _islands = islands;
            _enemyFabric = enemyFabric;
            _islandRequired = islandRequired;
            _characteristicsManager = characteristicsManager;
            _removeStatus = removeStatus;
            _hudControlsManager = hudControlsManager;
            _resOnIslandData = resOnIslandData;
            _islandsEnvironmentObjects = islandsEnvironmentObjects;
        }

        public override void Show()
        {
            base.Show();
            // Showing the trip window stops the map button's flash.
            _hudControlsManager.HideMapButtonFlash();
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnSwim);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void SetIslandManager(IslandManager island)
        {
            _island = island;
        }

        public void SetParameters(IslandRequiredModel.CostModel cost) =>
            _view.SetCost(cost);

        public void SetDescription(string desc)
        {
            var model = _island.GetModel();

            var headerText = _localizationManager.Get("Islands", desc, false);

            _view.SetHeader(headerText);
            _view.SetIcon(_islands.GetPicture(model.IslandType));

            // The island model's uid selects which resources are listed as trophies.
            var resources = _resOnIslandData.GetShowInWindowResForIsland(model.Index.GetUid());
            var res = _islands.GetItems(resources);
            _view.SetTrophies(res);
        }

        private void OnSwim()
        {
            if (!_island.IsNorm()) return;
            
            var model = _island.GetModel();

            var cost = _islandRequired.GetCost(model.Index);
            // Example: with Thirst 20 and cost.Water 30, needWater is true and the need window
            // opens. Equal values pass, because the check is strictly less than.
            var needWater = _characteristicsManager.GetCharacteristic("Thirst").Value < cost.Water;
            var needFood = _characteristicsManager.GetCharacteristic("Hunger").Value < cost.Food;
            if (needWater || needFood)
            {
                _needWaterWindowManager.Fire(new NeedWaterFoodWindowManager.Model { CloseParent = OnClose, NeedWater = needWater, NeedFood = needFood });
                return;
            }

            // HValue carries the food cost and TValue the water cost; OnEnough is the callback
            // that starts the trip.
            var value = new ItemsPurchase.ItemsPurchaseManager.StatusData()
            {
                HValue = cost.Food,
                TValue = cost.Water,
                OnEnough = () => OnStatusesEnough(model, cost),
                Placement = "buy.ingridients.swimToIsland"
            };
            _removeStatus.Fire(value);
        }

        private void OnStatusesEnough(IslandModel model, IslandRequiredModel.CostModel cost)
        {
            // Closes this window first, then destroys every enemy manager the fabric returns
            // before the boat moves.
            OnClose();

            foreach (var enemy in _enemyFabric.GetManagers()) enemy.Value.Destroy();

            var changesData = new ChangesData(Survival.Scales.DataBase.EffectType.down, int.MinValue, cost.Food, string.Empty);
            // Hunger drops by cost.Food and thirst by cost.Water, both with EffectType.down.
            _characteristicsManager.Change("Hunger", changesData);
            _characteristicsManager.Change("Thirst", new ChangesData(Survival.Scales.DataBase.EffectType.down, int.MinValue, cost.Water, string.Empty));

            model.InMoving = true;

            // InMoving is set on the model before MovingToIsland starts the move over cost.Time.
            _island.MovingToIsland(cost.Time);
        }

        private void AddItem(Dictionary<string, int> items, string uid, int countUid)
        {
            if (items.ContainsKey(uid))
            {
                var value = items[uid];
                items.Remove(uid);
                items.Add(uid, value + countUid);
            }
            else
            {
                items.Add(uid, countUid);
            }
        }
    }
}
