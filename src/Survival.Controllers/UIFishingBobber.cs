/*
 * Screen-space fishing prompt. A touch ring (Touch, the transform of _uiSprite) is scaled around a
 * fixed button image, and the catch window is open while the ring's scale magnitude is at or below
 * _endScale, the scale at which the ring is as tall as the button. Activate must run first,
 * because it sets _deltaSize and _endScale, which the animation divides by and the per-frame check
 * compares against. StartAnimate loops by calling itself again through DOTween delayed calls.
 * FirstFishingAnimate runs one shrink and then enables pulsing. LateUpdate keeps the prompt over
 * the bobber and reports the in-window state to _onCatch every frame. OnClick reports the result
 * through _onClick and then calls Deactivate, which stops the ring tween and any pending restart.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Drawers;
using Survival.Views;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Controllers
{
    public class UIFishingBobber : AbstractPanel
    {
        [SerializeField] private Image _buttonSprite;
        [SerializeField] private Image _uiSprite;
        [SerializeField] private Image _image;
        [SerializeField] private UISimpleButton _simpleButton;
        [SerializeField] private Color _defaultColor;
        [SerializeField] private Color _actionColor;
        [SerializeField] private AnimationCurve _curve;
        [SerializeField] private PulsingIcon _pulsing;

        [Inject] private Movement _movement;
        [Inject] private FishingDrawer _fishingDrawer;
        [Inject] private Signals.EventMessage _eventMessage;
        
        /// <summary>
        /// Seed counter for CalculateAction, increased on each call and wrapped to 0 at
        /// int.MaxValue.
        /// </summary>
        private int _seed;
        private bool _action;
        private Transform Touch => _uiSprite.transform;
        private Vector3 _defaultScale;
        private Vector3 _endScale;
        private Vector3 _scale;
        private float _angle;

        private Vector3 _playerForward;
        private Vector3 _bobberDirection;
        private float _deltaSize;
        private float _actionTime;
        private float _time;
        private Action<bool> _onClick;
        private Action<bool> _onCatch;
        private bool _isFishing;
        private bool _isPulse;
        private Tween _restartCall;

        private Camera _cam;
        private void Awake() => _cam = Camera.main;

        public void Activate()
        {
            _defaultScale = new Vector3(1f, 1f, 1f);
            // Ratio of ring height to button height. A 200-unit ring over a 100-unit button gives
            // 2, so _endScale becomes (0.5, 0.5, 0.5), where the ring is as tall as the button.
            _deltaSize = _uiSprite.rectTransform.rect.height / _buttonSprite.rectTransform.rect.height;
            _endScale = _defaultScale / _deltaSize;
            SetPosition(_fishingDrawer.transform.position);
            
            _isFishing = true;
            gameObject.SetActive(true);
            _buttonSprite.gameObject.SetActive(true);
            Touch.gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            DefaultValues();
            gameObject.SetActive(false);
            _image.gameObject.SetActive(false);
            _buttonSprite.gameObject.SetActive(false);
            Touch.gameObject.SetActive(false);
        }

        public void Listen(Action<bool> onClick, Action<bool> onCatch)
        {
            _onClick = onClick;
            _onCatch = onCatch;
            _simpleButton.Listen(OnClick);
        }

        public void OnClick()
        {
            try
            {
                // The in-window test must run before Deactivate, because Deactivate resets the
                // ring to _defaultScale, which is larger than _endScale whenever _deltaSize
                // exceeds 1.
                _onClick?.Invoke(_endScale.magnitude >= Touch.localScale.magnitude);
                Deactivate();
                // Listeners are then told the window is closed after the click.
                _onCatch?.Invoke(false);
            }
            catch (NullReferenceException)
            {
                Debug.LogError("[UIFishingBobber.OnClick] Null");
            }
        }

        public override void Unlisten() => _simpleButton.Unlisten();
        

        public void StartAnimate()
        {
            if (_uiSprite == null || Touch == null)
            {
                return;
            }
            _uiSprite.DOKill();
            Touch.DOKill();
            
            // Draws a new duration and target before the tween starts. It relies on _defaultScale
            // and _deltaSize, which are set only by Activate.
            CalculateAction(); 
            _action = true;
            // Direction from the player to the bobber, kept for the facing test in LateUpdate,
            // which zeroes its y before comparing.
            _bobberDirection = (_fishingDrawer.transform.position - _movement.transform.position).normalized;
            
            Touch
                .DOScale(_scale, _time)
                .OnComplete(() =>
                {
                    // Schedules the next cycle after 2.5 s when the ring is no larger than the
                    // target, or after 0.5 s otherwise. The handle is kept so that DefaultValues
                    // can cancel the loop.
                    if (_scale.magnitude >= Touch.localScale.magnitude)
                    {
                        _restartCall = DOVirtual.DelayedCall(2.5f, () =>
                        {
                            StartAnimate();
                        });
                    }
                    else
                    {
                        _restartCall = DOVirtual.DelayedCall(0.5f, () =>
                        {
                            StartAnimate();
                        });
                    }
                });
        }

        public void FirstFishingAnimate()
        {
            _uiSprite.DOKill();
            Touch.DOKill();
                       
            // Starts the ring at twice the catch scale and shrinks it to exactly _endScale over 3
            // s, so the catch window opens at the end and pulsing begins.
            Touch.transform.localScale = _endScale * 2;
            _action = true;
            _bobberDirection = (_fishingDrawer.transform.position - _movement.transform.position).normalized;
            
            Touch
                .DOScale(_endScale, 3)
                .OnComplete(() => { _isPulse = true; });
        }
        
        private void DefaultValues()
        {
            _isPulse = false;
            _pulsing.Reset();
            _isFishing = false;
            _buttonSprite.color = _defaultColor;
            Touch.localScale = _defaultScale;
            Touch.DOKill();
            // Cancelling the pending delayed call is what ends the StartAnimate loop. Killing the
            // tween alone would let an already scheduled restart still fire.
            _restartCall?.Kill();
            _action = false;
        }

        private void CalculateAction()
        {
            // Resetting before the increment keeps _seed++ from overflowing past int.MaxValue.
            if (_seed == int.MaxValue)
            {
                _seed = 0;
            }

            // Reseeds Unity's shared random generator from the counter. The run of durations and
            // targets therefore repeats from the same starting seed, and other code drawing from
            // UnityEngine.Random also sees the reseeded state.
            UnityEngine.Random.InitState(_seed++);
            // The duration comes from the span between the curve's first and last key times; keys
            // at 1 and 4 give a tween length between 1 and 4 s.
            _time = UnityEngine.Random.Range(_curve.keys[0].time, _curve.keys[_curve.keys.Length - 1].time);
            // Equals _endScale divided by the curve value at that time. A value of 2 gives half of
            // _endScale, well inside the window; 1 gives exactly _endScale; 0.5 gives twice it,
            // outside the window.
            _scale = _defaultScale / (_deltaSize * _curve.Evaluate(_time));
        }

        public void SetPosition(Vector3 worldPoint)
        {
            Vector3 point = _cam.WorldToScreenPoint(worldPoint);
            transform.position = point;
            Touch.position = point;
        }

        private void LateUpdate()
        {
            try
            {
                if (_isFishing)
                {
                    _playerForward = _movement.transform.forward;
                    _bobberDirection.y = 0;
                    _playerForward.y = 0;
                    _angle = Vector3.Angle(_bobberDirection, _playerForward);
                    // The prompt follows the bobber only while the bobber lies within 90 degrees
                    // of the player's flattened forward direction; otherwise it keeps its last
                    // position.
                    if (_angle < 90)
                    {
                        SetPosition(_fishingDrawer.transform.position);
                    }

                    // Same in-window test that OnClick reports.
                    if (_endScale.magnitude >= Touch.localScale.magnitude)
                    {
                        // Checking the current color makes the success message and highlight image
                        // fire once per entry into the window, not every frame, while _onCatch
                        // still receives true on each frame.
                        if (_buttonSprite.color != _actionColor)
                        {
                            _buttonSprite.color = _actionColor;
                            _eventMessage.Fire("FishingSucces", Survival.Windows.EventMessageType.Timer);
                            _image.gameObject.SetActive(true);
                        }

                        _onCatch.Invoke(true);
                    }
                    else
                    {
                        if (_buttonSprite.color != _defaultColor)
                        {
                            _buttonSprite.color = _defaultColor;
                            _image.gameObject.SetActive(false);
                        }

                        _onCatch.Invoke(false);
                    }
                }

                // Set only when the shrink started by FirstFishingAnimate completes, and cleared
                // by DefaultValues.
                if (_isPulse)
                {
                    _pulsing.Pulse(0.5f);
                    _pulsing.UnPulse(0.5f);
                }
            }
            catch (NullReferenceException)
            {
                Debug.LogError("[UIFishingBobber.LateUpdate] Null");
            }
        }
        
        private void OnDestroy() => _pulsing.Kill();
    }
}
