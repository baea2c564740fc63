/*
 * Displays a hint popup using one of several HintStatusObject layouts, chosen by the HintDirection
 * value. Show activates only that layout, fills it from localization using either status keys or
 * item fields, and moves the view to the point. A coroutine chain follows: after the frame ends it
 * resizes the box and starts the visible animation. Then, after 5 seconds or on a mouse press, it
 * plays the hide animation and invokes the close callback passed by the manager.
 */
using System;
using System.Collections;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Views.HintStatus
{
    public class HintStatusView : SlidingWindowPrefab
    {
        public enum HintType { Status, Item }

        [SerializeField] private HintStatusObject[] _hints;

        [Inject] 
        private Acme.Localization.Controllers.LocalizationManager _localization;

        private Animator _animator;
        private Action _close;
        /// <summary>
        /// The enum is cast to an index into _hints, so the array order must follow HintDirection
        /// (Under, Above, Left, Right).
        /// </summary>
        private int _direction;
        private bool _isWait;

        public void Show(Vector3 point, string uid, HintStatusManager.HintDirection direction, Action close, HintType type)
        {
            _direction = (int) direction;

            for (var index = 0; index < _hints.Length; index++)
            {
                if (_hints[index] != null)
                {
                    _hints[index].gameObject.SetActive(_direction == index);
                }
            }

            // Drawn above its sibling UI elements.
            transform.SetAsLastSibling();
            // Stops coroutines left from a previous hint, so its pending Close cannot fire over
            // the new one.
            Reset();
            
            _close = close;
            
            string header = string.Empty;
            string desc = string.Empty;

            switch (type)
            {
                case HintType.Status:
                    try
                    {
                        // A failed status lookup is logged and leaves empty texts; item lookups
                        // below are not wrapped, so their exceptions propagate.
                        header = _localization.Get("Hint.Header", uid, false);
                        desc = _localization.Get("Hint.Text", uid, false);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogErrorFormat("[{0}]|\nLocalization problem in {1} prefab!\nMaybe {2}.{4} does not exist\n\tor {3}.{4} does not exist\n\n{5}", GetType(), name, uid, uid, uid, ex.Message);
                    }

                    break;
                
                case HintType.Item:
                    header = _localization.Get(uid, "Name", false);
                    desc = _localization.Get(uid, "Description", false);
                    
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            _hints[_direction].SetTexts(header, desc);
            transform.position = point;
            
            StartCoroutine(Begin());
        }

        private void Reset()
        {
            StopAllCoroutines();
            GetAnimator();
            _animator.Play("Idle");
        }

        private IEnumerator Begin()
        {
            // Resize runs after the end of the frame, once the newly set texts have been laid out.
            yield return new WaitForEndOfFrame();
            Resize();
            GetAnimator();
            _animator.SetBool("visible", true);
            // Enables the mouse check in Update only once the hint has started its visible
            // animation.
            _isWait = true;
            StartCoroutine(Wait());
            yield return null;
        }

        private void Resize()
        {
            _hints[_direction].Resize();
        }

        private IEnumerator Wait()
        {
            yield return new WaitForSeconds(5);

            StartCoroutine(Close());
        }

        private IEnumerator Close()
        {
            _isWait = false;

            GetAnimator();
            _animator.SetBool("visible", false);
            // Reads the length of layer 0's current state right after the bool change, so the wait
            // uses whichever state is current at that moment.
            var time = _animator.GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(time);
            
            _close.Invoke();
        }

        private void GetAnimator()
        {
            _animator = _hints[_direction].GetAnimator();
        }

        private void Update()
        {
            if (!_isWait)
            {
                return;
            }

            if (Input.GetMouseButton(0))
            {
                // Cancels the 5-second wait and closes early; Close clears _isWait, so this fires
                // once per hint.
                StopAllCoroutines();
                StartCoroutine(Close());
            }
        }
    }
}
