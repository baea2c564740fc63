/*
 * Moves the boat to a target with a DOTween tween and keeps the player standing on it each frame
 * while the move runs. Swim starts the tween, pushes the water surface along the heading and turns
 * the player toward the given point. When the tween completes it calls Stop, which kills the
 * tweens, halts the water and clears the swimming flag at the end of the frame. Pause and Resume
 * act only on this transform's tweens.
 */
using DG.Tweening;
using Other;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Islands.View
{
    public class Boat : MonoBehaviour
    {
        private WaterMove _waterMove;
        [Inject] private MovementController _movement;
        [Inject] private PlayerLookAt _playerLookAt;
        /// <summary>
        /// Set by Swim and cleared one frame after Stop; Update repositions the player only while
        /// it is true.
        /// </summary>
        private bool _isSwim;

        private Vector3 _position;

        public void Swim(Vector3 position, Vector3 see, int time)
        {
            _isSwim = true;
            SetPlayer();
            
            // Ease.InSine starts slowly and speeds up toward the end.
            gameObject.transform.DOMove(position, time).SetEase(Ease.InSine).OnComplete(Stop);
            
            AccelerationWaterSpeed(see);
            
            _position = position;
            
            _playerLookAt.Fire(see,0.01f);
        }


        public void SetPlayer()
        {
            // Places the player 0.75 units above the boat's pivot.
            _movement.SetPosition(gameObject.transform.position + new Vector3(0, 0.75f, 0));
        }


        private void AccelerationWaterSpeed(Vector3 to)
        {
            if (!GetWater()) return;

            // The direction is normalized before scaling by 1000, so the water's push does not
            // depend on how far away the target is.
            _waterMove.Move((to - transform.position).normalized * 1000, 180);
        }

        private bool GetWater()
        {
            if (_waterMove == null)
            {
                // Looked up once and cached; while no WaterMove exists in the scene this returns
                // false and every water call is skipped.
                _waterMove = FindObjectOfType<WaterMove>();
            }

            return _waterMove != null;
        }

        public void Stop()
        {
            // The flag stays set until the frame ends, so any Update still to run this frame moves
            // the player to the boat once more.
            StartCoroutine(WaitLastUpdate());
            
            gameObject.transform.DOKill();
            
            if (GetWater())
            {
                _waterMove.Stop();
            }
        }

        private System.Collections.IEnumerator WaitLastUpdate()
        {
            yield return new WaitForEndOfFrame();
            _isSwim = false;
        }

        public void Pause()
        {
            gameObject.transform.DOPause();
        }

        public void Resume()
        {
            gameObject.transform.DOPlay();
        }

        private void Update()
        {
            if (!_isSwim || !gameObject.activeSelf || !gameObject.activeInHierarchy) return;


            SetPlayer();
        }
    }
}
