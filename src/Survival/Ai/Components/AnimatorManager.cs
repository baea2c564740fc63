/*
 * Wraps the Animator found on a game object or its children and drives it through named
 * parameters. Pausing freezes playback by setting its speed.
 */
using Survival.Ai.Components.Interfaces;
using UnityEngine;

namespace Survival.Ai.Components
{
    public class AnimatorManager : IAttackAnimation, IMortalAnimation
    {
        private readonly Animator _animator;

        public AnimatorManager(GameObject obj)
        {
            // The object or one of its children must carry an Animator, because every member uses
            // this field.
            _animator = obj.GetComponentInChildren<Animator>();
        }

        public bool Pause
        {
            // Unpausing forces the speed back to 1, so any other speed set elsewhere is lost.
            set { _animator.speed = value ? 0f : 1f; }
        }

        public bool Move
        {
            // The string names "Move", "Alarm", "Attack", "Get hit" and "Die" must match the
            // animator controller's parameters exactly.
            set { _animator.SetBool("Move", value); }
        }

        public bool Alarm
        {
            set { _animator.SetBool("Alarm", value); }
        }

        public AnimatorStateInfo GetState()
        {
            return _animator.GetCurrentAnimatorStateInfo(0);
        }

        public void Attack()
        {
            _animator.SetTrigger("Attack");
        }

        public void GetHit()
        {
            _animator.SetTrigger("Get hit");
        }

        public void Die()
        {
            _animator.SetTrigger("Die");
        }
    }
}
