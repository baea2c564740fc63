/*
 * Generic attack component for an enemy, in which the IEnemyAttack members mostly do nothing and
 * the working part is animation control. StartAnimation sets an Animator trigger and stores a
 * callback that subclasses run through EndAnimation. Pause and Resume freeze and restart the
 * Animator through its speed, and Stop permanently blocks new animations, callbacks and sounds.
 */
using System;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public class UniversalAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        private Action _endAnimation;
        private Animator _animator;
        private AudioSource _audio;
        private string _uid;
        /// <summary>
        /// Guards Pause and Resume so repeated calls do not change the speed twice.
        /// </summary>
        protected bool _isPause;
        /// <summary>
        /// Nothing in this class clears _isStop, so after Stop the component stays silent.
        /// </summary>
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

        public virtual void MeleeAttack(params string[] parameters)
        {
        }

        public ConstructionInstance GetNearObject()
        {
            return null;
        }

        public void StartTimerForNextAttack()
        {
        }

        public void SetUid(string uidl)
        {
            _uid = uidl;
        }

        /// <summary>
        /// The string is used as the Animator trigger name; the callback replaces any earlier one
        /// even when no animator is found.
        /// </summary>
        public void StartAnimation(string uid, Action endAnimation = null)
        {
            if (_isStop)
            {
                return;
            }
            
            _endAnimation = endAnimation;
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.SetTrigger(uid);
            }
          
        }

        /// <summary>
        /// Runs the stored callback unless Stop was called in between; the callback is kept, so
        /// another call runs it again.
        /// </summary>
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

        public void StartAnimation(int index, Action endAnimation = null)
        {
           
        }

        protected Animator GetAnimator()
        {
            // Looks up the Animator once and caches it; the this and gameObject checks cover a
            // destroyed Unity object, which compares equal to null.
            if(_animator == null && this != null && gameObject != null){
                _animator = GetComponent<Animator>();
            }
            
            return _animator;
        }

        protected void PlaySound(AudioClip clip)
        {
            // Sounds are dropped while paused or stopped, and the AudioSource is fetched on first
            // use.
            if(_isPause || _isStop) return;
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }
            _audio.PlayOneShot(clip);
        }
    }
}
