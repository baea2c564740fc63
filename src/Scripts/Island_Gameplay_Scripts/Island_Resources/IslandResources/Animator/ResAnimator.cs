/*
 * Tweens the object's z rotation to _angle over 2 seconds with DOTween, keeping x and y. One
 * second after the tween completes, the object is deactivated.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
    public class ResAnimator : MonoBehaviour
    {
        [SerializeField] private float _angle;

        public void Show()
        {
            transform
                .DORotate(new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, _angle), 2f)
                .SetEase(Ease.Flash)
                .OnComplete(OnEndAnim);
        }

        private void OnEndAnim()
        {
            DOVirtual.DelayedCall(1f, OnEndPause);
        }
        
        private void OnEndPause()
        {
            // The delayed call can fire after the object is destroyed; Unity's overloaded ==
            // reports destroyed objects as null, so this avoids touching them.
            if (this == null || gameObject == null)
            { 
                return;
            }
            gameObject.SetActive(false);
        }
    }
}
