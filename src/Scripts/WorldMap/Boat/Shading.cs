/*
 * Shows a full-screen overlay through an animator trigger and runs a callback after a delay in
 * real time, so Time.timeScale does not affect it. ShowShading records the deadlines and fires the
 * "Action" trigger. Update invokes the callback once the first deadline passes. When shown with
 * onStart, the overlay stays up until a second deadline, then hides and activates the swim window.
 * Start moves the object under the HUD controller.
 */
using System;
using Survival.Islands.View.Windows.View;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Islands.View
{
    public class Shading : MonoBehaviour
    {
        [SerializeField] private float _timeToCreateBoat;
        [SerializeField] private float _timeToEnd;
        [Inject] private SwimIslandWindow _swimWindow;
        
        private Animator _animator;
        private Action _action;
        private Image _image;

        /// <summary>
        /// Deadlines in Time.realtimeSinceStartup seconds; zero means none is pending.
        /// </summary>
        private float _isStart;
        private float _isEnd;
        private bool _showOnStart;

        private void Start()
        {
            _animator = GetComponent<Animator>();
            transform.parent = FindObjectOfType<Acme.Gui.UIHudController>().transform;
        }

        public void ShowShading(Action action, bool onStart = false)
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }

            _image.color = new Color(0,0,0,0);
            
            gameObject.SetActive(true);
            // The last sibling draws on top of the other children of its parent.
            transform.SetAsLastSibling();
            
            _action = action;

            // Example: called at 10 with _timeToCreateBoat 1 and _timeToEnd 3, the callback runs
            // after 11 and the swim window appears after 13.
            _isStart = Time.realtimeSinceStartup + _timeToCreateBoat;
            if (onStart)
            {
                _isEnd = Time.realtimeSinceStartup + _timeToEnd;
            }

            _showOnStart = onStart;

            // ShowShading can be called on an inactive object before Unity has run Start, so Start
            // is called here to get the animator and set the parent.
            if (_animator == null)
            {
                Start();
            }
            
            _animator.SetTrigger("Action");
        }

        private void Update()
        {
            if (_isStart != 0 && _isStart < Time.realtimeSinceStartup)
            {
                _isStart = 0;

                // Without onStart the overlay hides as soon as the callback time is reached.
                if (!_showOnStart)
                {
                    gameObject.SetActive(false);
                }
                
                EndAction();
                // Returning here means the end deadline is checked no earlier than the next frame.
                return;
            }
            
            if (_isEnd != 0 && _isEnd < Time.realtimeSinceStartup)
            {
                _isEnd = 0;
                gameObject.SetActive(false);
                
                _swimWindow.gameObject.SetActive(true);
            }
        }

        private void EndAction()
        {
            _action?.Invoke();
        }
    }
}
