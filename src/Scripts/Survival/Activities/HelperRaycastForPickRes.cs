/*
 * Finds the island resource at the center of the screen and the tool it asks for. Step casts only
 * while the player is on an island and the active scene is Game. Other code reads the cached
 * result through IsRayCast, GetCollider, GetHitPoint and GetUseItem.
 */
using System;
using Spreadsheets.Stepables;
using Survival.Islands.ResOnIsland;
using UnityEngine;
using UnityEngine.SceneManagement;
using Index = Survival.Activities.Index;
using Survival.Signals;

namespace Survival.Activities
{
    public class HelperRaycastForPickRes : IStepable
    {
        public bool IsPaused { get; private set; }

        private bool _isCheck;
        
        private Collider _coll;
        private RaycastHit _hit;
        private string _thing;

        /// <summary>
        /// Counts Step calls; a cast runs when the count reaches 2 and the count then resets, so
        /// casts happen on every other call.
        /// </summary>
        private int _pause;

        private LayerMask _layerMask;
        private bool _isPlayerOnIsland;

        public HelperRaycastForPickRes(PlayerOnIsland playerOnIsland)
        {
            _layerMask = LayerMask.GetMask("ResOnIsland");
            playerOnIsland.Listen(OnPlayerIsland);
        }

        public bool IsRayCast()
        {
            return _isCheck;
        }
        
        private void RayCast()
        {
            if (Camera.main == null) return;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(
                new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0)), out _hit, 3.5f, _layerMask))
            {
                _coll = _hit.collider;
                if (_coll != null)
                {
                    var _pickedObject = _coll.GetComponent<ResOnIslandComponentMarker>();
                    if (_pickedObject != null)
                    {
                        // An empty tool name becomes None.
                        _thing = _pickedObject.Tool != string.Empty ? _pickedObject.Tool : "None";
                        _isCheck = true;
                        return;
                    }
                }
            }

            // A miss clears only the flag; _coll and _thing keep the values from the last hit.
            _isCheck = false;
        }
        
        public Collider GetCollider()
        {
            return _coll;
        }

        public Vector3 GetHitPoint()
        {
            return _coll == null ? Vector3.zero : _hit.point;
        }
        
        public string GetUseItem()
        {
            return _thing;
        }

        public void Step()
        {
            // Off the island the flag drops at once, before the scene check.
            if (!_isPlayerOnIsland)
            {
                _isCheck = false;
                return;
            }

            if (SceneManager.GetActiveScene().name != "Game") return;

            _pause++;
            if (_pause < 2) return;

            _pause = 0;
            RayCast();
        }
        
        private void OnPlayerIsland(bool state, Index arg2)
        {
            _isPlayerOnIsland = state;
        }
    }
}
