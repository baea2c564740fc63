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

        #endregion

        #region Methods

        public void OnEnable()
        {
            transform.DOKill(true);

            var startPosition = transform.localPosition;
            _zStart = startPosition.z;
            transform.localPosition = startPosition;
            
            transform.DOLocalMoveZ(_zStart + _length, _duration).SetEase(Ease.Linear).SetLoops(9999);
        }

        #endregion
    }
}
