/*
 * Shows an opening overlay on the HUD canvas for _waitTime seconds while input is locked for the
 * same time, then hides it and calls the supplied callback. Run fires the Opening screen state
 * first, and Stop fires None after the callback, so listeners see the state cover the whole
 * overlay.
 */
using System;
using System.Collections;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Other
{
    public class Opening : MonoBehaviour
    {
        [SerializeField] 
        private float _waitTime;
        
        [Inject] readonly LockInput _lockInput;
        [Inject] readonly ScreenStateChange _stateChange;

        private Action _action;

        public void Run(Action endAction)
        {
            _stateChange.Fire(ScreenState.Opening);
            SetCurrentCanvas();

            transform.localScale = new Vector3(1, 1, 1);
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(true);

            _action = endAction;
            StartCoroutine(WaitOpening());
        }

        private IEnumerator WaitOpening()
        {
            _lockInput.Fire(_waitTime);
            yield return new WaitForSeconds(_waitTime);
            Stop();
        }

        /// <summary>
        /// Can also be called directly; it hides the overlay before invoking the stored callback.
        /// </summary>
        public void Stop()
        {
            gameObject.SetActive(false);
            
            _action?.Invoke();

            _stateChange.Fire(ScreenState.None);
        }

        /// <summary>
        /// Uses the UIHudController when a HudPanelView also exists, otherwise the UIHudInterface
        /// object, then moves to last sibling so it draws on top.
        /// </summary>
        private void SetCurrentCanvas()
        {
            var parent = FindObjectOfType<Acme.Gui.UIHudInterface>();
            var parentHud = FindObjectOfType<Acme.Gui.UIHudController>();
            var hud = FindObjectOfType<Survival.Views.HudPanelView>();
            if (parentHud && hud)
            {
                transform.SetParent(parentHud.transform);
            }
            else
            {
                transform.SetParent(parent.transform);
            }

            transform.SetAsLastSibling();
        }
    }
}
