/*
 * Generic movement component for an enemy: the movement members are empty virtual hooks for
 * subclasses, and the shared part drives the Animator. StartAnimation fires a trigger and stores
 * an end callback that subclasses invoke through EndAnimation. Pause and Resume set the Animator
 * speed to 0 and 1, and Stop permanently blocks further animations and callbacks.
 */
using System;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public class UniversalMove : MonoBehaviour, IEnemyMove, IEnemyAct
    {
        /// <summary>
        /// Protected so subclasses can read or replace the end callback; it holds the last one
        /// given to StartAnimation.
        /// </summary>
        protected Action _endAnimation;
        private Animator _animator;
        private string _uid;
        protected bool _isPause;
        protected bool _isStop;

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        public void Stop()
        {
            _isStop = true;
        }

        public void Pause()
        {
            // The flag makes Pause and Resume idempotent, so a second Pause cannot lose the paused
            // state.
            if (_isPause) return;
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 0;
            }

            _isPause = true;
           
        }

        public void Resume()
        {
            if (!_isPause) return;
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 1;
            }

            _isPause = false;
        }

        public virtual void Idle(params string[] parameters)
        {
            
        }

        public virtual void Move(Vector3 point, float time)
        {
            
        }

        /// <summary>
        /// The base version moves nothing and returns null without calling endMove.
        /// </summary>
        public virtual GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            
            return null;
        }

        public virtual void MoveTo(float acceleration, Action startAttack = null)
        {
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
            if (_isStop)
            {
                return;
            }
            
            // The callback is stored before the animator check, so it is kept even when no trigger
            // fires.
            _endAnimation = endAnimation;
            var animator = GetAnimator();
            // Also skips the trigger when the component's object has been destroyed.
            if (this != null && gameObject != null && animator != null)
            {
                animator.SetTrigger(uid);
            }
        }

        protected void EndAnimation()
        {
            if (_endAnimation != null)
            {
                if (_isStop)
                {
                    return;
                }
                _endAnimation.Invoke();
            }
        }

        /// <summary>
        /// The index-based overload does nothing here, and a callback passed to it is never called
        /// by this class.
        /// </summary>
        public void StartAnimation(int index, Action endAnimation = null)
        {
            
        }

        protected Animator GetAnimator()
        {
            // Looks up the Animator on this object on first use and caches it.
            if (_animator == null && this != null && gameObject != null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }
}
