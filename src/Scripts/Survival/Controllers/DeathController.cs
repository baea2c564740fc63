/*
 * Handles the player's death as a fixed sequence of steps, subscribing to the Die signal in its
 * constructor. OnDie marks the saved player as dead, stores the kind of death and clears any
 * respawn. It then records analytics, clears effects, saves characteristics and the game, and
 * closes windows. Finally it records statistics and the game-over score and loads the GameOver
 * scene.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Controllers;
using DefaultNamespace.Survival.GameOver;
using LoadLevelManager;
using Save;
using Save.Models;
using Statistics;
using Statistics.Signals;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Survival.Signals;

namespace Survival.Controllers
{
    public class DeathController
    {
        private readonly LevelManager _levelManager;
        private readonly Die _die;
        private readonly AnalyticsManager _analytics;
        private readonly SaveGameManager _save;
        private readonly StatisticsManager _statisticsManager;
        private readonly StatisticsInc _statisticsInc;
        private readonly Garmerix.AnalyticsRaft _analyticsRaft;
        private readonly MovementController _movementController;
        private readonly ScoreItemsForGameOver _scoreItemsForGameOver;
        private readonly WindowsController _windows;
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly EffectsManager _effectsManager;


        public DeathController(LevelManager levelManager, Die die, AnalyticsManager analytics, SaveGameManager save,
            Statistics.StatisticsManager statisticsManager, StatisticsInc statisticsInc,
            Garmerix.AnalyticsRaft analyticsRaft, MovementController movementController, ScoreItemsForGameOver scoreItemsForGameOver, WindowsController windows, ICharacteristicManager characteristicsManager, EffectsManager effectsManager)
        {
            _levelManager = levelManager;
            _die = die;
            _analytics = analytics;
            _save = save;
            _statisticsManager = statisticsManager;
            _statisticsInc = statisticsInc;
            _analyticsRaft = analyticsRaft;
            _movementController = movementController;
            _scoreItemsForGameOver = scoreItemsForGameOver;
            _windows = windows;
            _die.Listen(OnDie);
            _characteristicsManager = characteristicsManager;
            _effectsManager = effectsManager;
        }

        /// <summary>
        /// kind is the cause of death and is stored on the player record; "Zombie" also logs a lost
        /// fight.
        /// </summary>
        private void OnDie(string kind)
        {
            var player = _save.GetPlayer();

            // Deaths on an island send an extra analytics event.
            if (_movementController.IsOnIsland())
            {
                _analyticsRaft.OnIslandDie();
            }
            
            // The player fields are set before _save.Save below, so the saved record holds the
            // death.
            player.IsDie = true;
            player.RespawnType = RespawnType.None;
            player.Death = kind;
            
            if (player.Death == "Zombie")
            {
                _analytics.Event("fight.end",
                    new Dictionary<string, object>
                    {
                        {"result", "lose"}
                    });
            }

            // Effects are cleared and characteristics stored before the game save and the scene
            // change.
            _effectsManager.ClearAll();
            _characteristicsManager.Save();

            _save.Save();
            _windows.CloseAllWindows();
            _statisticsInc.Fire("player.death");
            // Global statistics are saved after the death counter is fired, so the stored totals
            // include this death.
            _statisticsManager.SaveGlobal();
            _scoreItemsForGameOver.ScoreQuantity();
            // The scene load runs last, after every save, because loading a new scene leaves this
            // level.
            _levelManager.LoadScene("GameOver");
        }
    }
}
