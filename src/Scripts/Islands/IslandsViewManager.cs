/*
 * Switches between island and raft visuals whenever the "PlayerPosition" observer reports a
 * change. The constructor subscribes ChangePlayerPosition, which folds Island and ToIsland into
 * one on-island state and drops repeated reports, so Island() and Raft() run only on real
 * transitions. Arriving turns the current island's sprite off and hides the raft's construction
 * and spawn zone objects, and leaving reverses both.
 */
using Observer;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using UnityEngine;

namespace Survival.Islands
{
    public class IslandsViewManager
    {
        private readonly PlayerPositionManager _playerPositionManager;
        private readonly IslandsGenerator _islandsGenerator;
        
        private GameObject _construction, _spawnZone;
        /// <summary>
        /// Starts false, so a first report that is not Island or ToIsland changes nothing.
        /// </summary>
        private bool _onIsland;

        public IslandsViewManager(ObserverManager observerManager, PlayerPositionManager playerPositionManager, IslandsGenerator islandsGenerator)
        {
            _playerPositionManager = playerPositionManager;
            _islandsGenerator = islandsGenerator;
            observerManager.GetObserver<Position>("PlayerPosition").Update += ChangePlayerPosition;
        }

        private void ChangePlayerPosition(Position position)
        {
            if(position == Position.Island || position == Position.ToIsland)
            {
                if (_onIsland)
                    return;
                _onIsland = true;
            }
            else
            {
                if (!_onIsland)
                    return;
                _onIsland = false;
            }
            
            // Island() reads _onIsland, so the flag must already hold the new state before this
            // call.
            Island();
            Raft(_onIsland);
        }

        private void Island()
        {
            var island = _playerPositionManager.PlayerPosition.Island;
            var islandManager = _islandsGenerator.IslandManagers.Find(i => i.GetModel().Index == island);
            // An island missing from the generator's list leaves its view alone, but the raft
            // still toggles below.
            if (islandManager == null)
                return;
            
            var islandView = islandManager.IslandView;
            islandView.SpriteOn(!_onIsland);
        }

        private void Raft(bool onIsland)
        {
            // The lookup must come before the objects are deactivated, because GameObject.Find
            // only returns active objects.
            if (_construction == null || _spawnZone == null)
                InitializeRaft();
            
            ChangeActive(_construction,!onIsland);
            ChangeActive(_spawnZone,!onIsland);
        }

        private static void ChangeActive(GameObject obj, bool on)
        {
            if (obj != null)
                obj.SetActive(on);
        }

        private void InitializeRaft()
        {
            _construction = GameObject.Find("Construction");
            _spawnZone = GameObject.Find("SpawnZone(Clone)");
        }
    }
}
