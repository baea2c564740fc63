/*
 * Shows one localized message at a time by fading a CanvasGroup in and out with DOTween. The fades
 * are driven by Show, Hide and TimeHide signals that are subscribed in Awake and dropped in
 * Dispose when the level unloads. The localization key and format values of the last accepted
 * message are kept, so a language change can rebuild the text in place. _visible becomes true only
 * when the fade-in tween completes and false when the fade-out completes. Show and Hide both check
 * it together with the tween handles to ignore requests that would repeat the current state.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using DG.Tweening;
using LoadLevelManager.Signals;
using Other.UISupport;
using Survival.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.TextMessage
{
    public class UITextMessage : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private Text _text;

        [Inject]
        private TextMessageSignals _signals;

        [Inject]
        private UnloadLevel _unloadLevel;

        [Inject]
        private LocalizationSignal.OnLanguageChanged _languageChanged;
    
        [Inject]
        private LocalizationManager _localizationManager;

        /// <summary>
        /// Set only from tween completion callbacks, so it stays false for the whole half-second
        /// fade-in and true for the whole fade-out.
        /// </summary>
        private bool _visible;
        private bool _awaitHide;
        private Tweener _hide;
        private Tweener _show;

        private string _domain;
        private object[] _values;
        private float _savedAlpha;

        private Queue<Func<bool>> _showQueue = new Queue<Func<bool>>();
        private Queue<Func<bool>> _hideQueue = new Queue<Func<bool>>();

        private void Awake()
        {
            _languageChanged.Listen(OnLanguage);
            _unloadLevel.Listen(Dispose);
            
            _signals.Show.Listen(OnShow);
            _signals.Hide.Listen(OnHide);
            _signals.TimeHide.Listen(OnTimeHide);
        }

        /// <summary>
        /// Hide runs while the signals are still subscribed, then every subscription made in Awake
        /// is removed, including this handler's own one on the unload signal.
        /// </summary>
        private void Dispose()
        {
            Hide();
            
            _languageChanged.Unlisten(OnLanguage);

            _signals.Show.Unlisten(OnShow);
            _signals.Hide.Unlisten(OnHide);
            _signals.TimeHide.Unlisten(OnTimeHide);

            _unloadLevel.Unlisten(Dispose);
        }

        private void Start()
        {
            // Moves the message to the start of its parent's children, so later siblings draw on
            // top of it.
            transform.SetAsFirstSibling();

            // Starts invisible, which matches _visible's default of false.
            _canvasGroup.alpha = 0;
        }

        private void OnLanguage()
        {
            // Nothing has been shown yet, so there is no key to translate again.
            if (string.IsNullOrEmpty(_domain))
                return;
        
            if (_text == null)
                return;
        
            _text.text = _localizationManager.GetText(_domain, _values);
        }

        private void OnShow(string obj, object[] values)
        {
            Show(obj, values);
        }
    
        private bool Show(string obj, object[] values)
        {
            // Rejects a new message while one is on screen or still fading in. For example, a
            // second Show signal during the fade keeps the first text and its stored key and
            // values, and the false result is ignored by OnShow.
            if (_visible ||  _show != null && _show.IsActive())
                return false;

            _domain = obj;
            _values = values;
        
            _text.text = _localizationManager.GetText(obj, values);

            Show();
        
            return true;
        }
    
        private void Show()
        {
            // Kills tweens that target the canvas group, such as a running fade-out, so they do
            // not keep changing alpha against the new fade.
            _canvasGroup.DOKill();

            _show = _canvasGroup.DoAlpha(1f, .5f).OnComplete(() => _visible = true);
        }

        private void OnHide()
        {
            Hide();
        }
        
        private bool Hide()
        {
            // Only a fully shown message can be hidden, and a fade-out already in progress is not
            // restarted.
            if (!_visible || _hide != null && _hide.IsActive())
                return false;

            _canvasGroup.DOKill();

            _hide = _canvasGroup.DoAlpha(0, .5f).OnComplete(() => _visible = false);
        
            return true;
        }

        private void OnTimeHide(float time)
        {
            // Blanks the message for the given number of seconds, then restores the alpha it had
            // when the signal arrived, without touching _visible.
            _savedAlpha = _canvasGroup.alpha;
            _canvasGroup.alpha = 0;
        
            DOVirtual.DelayedCall(time, () =>
            {
                _canvasGroup.alpha = _savedAlpha;
            });
        }
    }
}
