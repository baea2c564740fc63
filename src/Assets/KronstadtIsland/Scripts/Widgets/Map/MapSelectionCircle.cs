/*
 * On each enable, kills earlier tweens so they don't stack, resets the circle to a uniform _scale,
 * and tweens it to scale 6 over _duration along the _animation curve, 9999 times.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Widgets
{
    public class MapSelectionCircle : MonoBehaviour
    {
        #region Fields

        [SerializeField] private AnimationCurve _animation;
        [SerializeField] private float _scale = 0.9f;
        [SerializeField] private float _duration;

        #endregion

        #region Methods

        public void OnEnable()
        {
            transform.DOKill(false);
            transform.localScale = new Vector3(_scale,_scale,_scale);
            transform.DOScale(6f,_duration).SetEase(_animation).SetLoops(9999);
        }

        #endregion
    }
}
