/*
 * Moves the object linearly by an offset with DOTween. It first kills running tweens on its
 * transform so that moves do not stack.
 */
using DG.Tweening;
using UnityEngine;

namespace Other
{
    public class WaterMove : MonoBehaviour
    {
        public void Move(Vector3 offset, float time)
        {
            Stop();
            transform.DOMove(transform.position + offset, time).SetEase(Ease.Linear);
        }

        public void Stop()
        {
            transform.DOKill();
        }
    }
}
