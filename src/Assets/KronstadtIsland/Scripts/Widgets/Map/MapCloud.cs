/*
 * Moves a cloud at constant speed along its local Z axis, from its first recorded Z by _length
 * over _duration, for 9999 loops. Any running tween is killed first so that enables don't stack
 * moves, and each enable restarts from the original Z rather than from where the cloud was left.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets
{
    public class MapCloud : MonoBehaviour
    {
        #region Fields

        [SerializeField] private float _length = 50f;
        [SerializeField] private float _duration;
        
        private float _zStart;
        private bool _hasStart;

        #endregion

        #region Methods

        public void OnEnable()
        {
            transform.DOKill();

            var startPosition = transform.localPosition;
            if (!_hasStart)
            {
                _zStart = startPosition.z;
                _hasStart = true;
            }
            startPosition.z = _zStart;
            transform.localPosition = startPosition;
            
            transform.DOLocalMoveZ(_zStart + _length, _duration).SetEase(Ease.Linear).SetLoops(9999);
        }

        #endregion
    }
}
