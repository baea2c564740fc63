/*
 * Shows a level-up banner, but defers it while a splash view is animating or more than one window
 * is open. Show either plays the animation at once or activates the object in a waiting state.
 * Update then polls the window count and splash view each frame and plays the deferred animation
 * once the blockers clear. While the banner animates with other windows open, it is pushed behind
 * its siblings.
 */
using System;
using Acme.Gui.Controllers;
using Survival.Signals;
using Survival.Views.PrimitiveView;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Other
{
    [RequireComponent(typeof(Animator))]
    public class LevelUp : MonoBehaviour
    {
        [SerializeField] 
        private Text _levelText;

        private Animator _animator;
        private bool _pauseShow;
        private bool _isWaiting;
        private int _level;
        private SplashView _splashView;
        
        [Inject] private readonly WindowsController _windows;
        [Inject] readonly TextMessageSignals _textMessageSignals;
        
        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Show(int level)
        {
            _level = level;
            _splashView = FindObjectOfType<SplashView>();
            // Reads as (splash exists and is animating) or more than one window open; the object
            // is activated even when waiting so that Update keeps running.
            if (_splashView != null && _splashView.IsAnimate() || _windows.OpenWindows() > 1)
            {
                _pauseShow = true;
                _isWaiting = true;
                gameObject.SetActive(true);
            }
            else
                ShowAnimation();
        }

        private void ShowAnimation()
        {
            _levelText.text = _level.ToString();
            // Moved to last among its siblings so it draws over the rest of the canvas.
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
            _animator.SetTrigger("Show");
        }

        private void Update()
        {
            if (IsAnimate() && _windows.OpenWindows() > 1)
            {
                transform.SetAsFirstSibling();
            }
            
            // Once _pauseShow is cleared, the next frame plays a waiting banner exactly once.
            if (!_pauseShow)
            {
                if (_isWaiting)
                {
                    _isWaiting = false;
                    ShowAnimation();
                }
                return;
            }

            // With exactly one window, the wait ends if there is no splash view or it has stopped.
            // With any other count, it ends only when a found splash view has stopped, so a
            // missing splash keeps it waiting.
            if (_windows.OpenWindows() == 1)
            {
                if (_splashView == null) 
                    _splashView = FindObjectOfType<SplashView>();
            
                if (_splashView != null && !_splashView.IsAnimate() || _splashView == null)
                {
                    _pauseShow = false;
                }
            }
            else
            {
                if (_splashView == null) 
                    return;
                
                if (!_splashView.IsAnimate())
                {
                    _pauseShow = false;
                }
            }
        }

        /// <summary>
        /// True only while the current clip on layer 0 is named LevelUpShow; any exception from the
        /// animator is logged and treated as false.
        /// </summary>
        public bool IsAnimate()
        {
            bool res;
            try
            {
                var infos = _animator.GetCurrentAnimatorClipInfo(0);
                res = infos.Length > 0 && infos[0].clip.name == "LevelUpShow";
            }
            catch (Exception e)
            {
                Debug.LogError("Странно, но не найдено анимации в splash view " + e.Message);
                res = false;
            }

            return res;
        }
    }
}
