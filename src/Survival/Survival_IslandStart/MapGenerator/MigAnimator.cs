/*
 * Moves a hint animation object to a position and fires its "Mig" trigger. The Animator is fetched
 * in Awake, so calls must come after it.
 */
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    [RequireComponent(typeof(Animator))]
    public class MigAnimator : MonoBehaviour
    {
        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Mig(int i = 0)
        {
            _animator.SetTrigger("Mig");
        }

        public void SetPosition(Vector3 position)
        {
            gameObject.transform.position = position;
        }
    }
}
