/*
 * Drives the in-game HUD: a look touchpad and a move stick that feed player input, a row of
 * indexed action buttons, side buttons (settings, photo, map, backpack, crafting, replace,
 * dublon), and power, reload, damage and item-gain indicators. A controller calls Listen to hook
 * the controls to its callbacks and Unlisten to release them; most other public methods push state
 * into the controls by button index. Awake caches each action button's InteractableComponent so
 * SetInteractable can retarget them all. If the tutorial is running when Listen is called, touches
 * on the pads drive tutorial steps. LateUpdate turns an Escape key release into the exit-game
 * callback when exactly one window is open.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Joys;
using Acme.Interfaces;
using DG.Tweening;
using Survival.GlobalMap.MapView.PopWindows;
using InteractableInterface.StandartView;
using Survival.Signals;
using Survival.Views.PrimitiveView;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.Windows;
using Survival01;
using Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIView
{
    public class UIHudControlsPanel : AbstractPanel
    {
        /// <summary>
        /// Assigned in Listen from the look joystick object and null until then, so Unlisten and
        /// the tutorial handlers need Listen to have run first.
        /// </summary>
        public UITouchpad LookTouchpad { get; private set; }
        
        public UIStick MoveTouchpad { get; private set; }
        
        [SerializeField] private GameObject _joystickLook;
        [SerializeField] private GameObject _joystickMove;
        [SerializeField] private UISimpleButton _settingsButton;
        [SerializeField] private UISimpleButton _photoButton;
        [SerializeField] private UIAnimatorButton _backpackButton;
        [SerializeField] private UIAnimatorButton _craftingButton;
        [SerializeField] private GameObject _craftRedMark;
        [SerializeField] private UIControlButton[] _actionButtons;
        [SerializeField] private UISimpleButton _replaceButton;
        [SerializeField] private UIProgressBarHideable _power;
        [SerializeField] private UITutorialView _tutorialView;

        [SerializeField] private Transform _aim;

        [SerializeField] private UIRoundProgressBar[] _reloads;
        
        [Header("----- Dublon -----")]
        [SerializeField] private Text _dublonTime;
        [SerializeField] private UISimpleButton _buttonDubli;
        [SerializeField] private Animator _animDublonDescr;
        
        [SerializeField] private SplashView _itemAdd;

        [Header("Enemy damage")] [SerializeField] private Text _damageText;
        [SerializeField] private Animator _damageAnimator;
        [Header("Плывем к якорю")] 
        [SerializeField] private AnchorSwimControl _anchorSwim;
        [Header("Кнопка карты/домой")] 
        [SerializeField] private UIAnimatorButton _mapButton;
        [SerializeField] private Image _iconMap;
        [SerializeField] private Image _iconHome;
        [SerializeField] private Image _iconLock;
        [Inject] private TutorialStepDone _stepDone;
        [Inject] private WindowsController _windows;
        [Inject] private TextMessageSignals _textMessageSignals;

        private Action _onBackpack;
        private ScreenState _opened;
        /// <summary>
        /// True while a look-step listener is registered with the tutorial step service; it
        /// prevents the listener from being registered twice.
        /// </summary>
        private bool _listenStep;
        /// <summary>
        /// Exit handler saved by Listen; LateUpdate checks it for null before calling it.
        /// </summary>
        private Action _exitGame;
        /// <summary>
        /// Parallel to _actionButtons: entry i holds the InteractableComponent found on button i.
        /// </summary>
        private InteractableComponent[] _interactables;
        
        private void Start()
        {
            // Moving the aim to the last sibling makes it draw over the other HUD children.
            _aim.SetAsLastSibling();
        }

        private void Awake()
        {
            _interactables = new InteractableComponent[_actionButtons.Length];
            for (int i = 0; i < _actionButtons.Length; i++)
            {
                _interactables[i] = _actionButtons[i].GetComponent<InteractableComponent>();
            }
        }

        public void StartReload(float delay)
        {
            if (_reloads == null) return;
            
            foreach (var bar in _reloads)
            {
                // Only bars active in the hierarchy start, so hidden reload indicators stay idle.
                if (bar.gameObject.activeInHierarchy)
                {
                    bar.StartProgress(delay);
                }
            }
        }

        public void ShowSwimAnchor(bool show)
        {
            _anchorSwim.Show(show);
        }

        public void Listen(JoysPlayer player, Action onPause, Action onPhoto, Action onMap, Action onBackpack, Action onCrafting, Action<int, bool, PointerEventData> onPress, Action onDubli, Action onReplace, Action onExitGame)
        {
            LookTouchpad = _joystickLook.GetComponent<UITouchpad>();
            // Touchpad input goes to the player's yaw and pitch setters, and stick input goes to
            // the sideways and straight setters.
            LookTouchpad.Listen(player.Yaw.Set, player.Pitch.Set);
            MoveTouchpad = _joystickMove.GetComponent<UIStick>();
            MoveTouchpad.Listen(player.Sideways.Set, player.Straight.Set);
            _exitGame = onExitGame;

            for (int i = 0; i < _actionButtons.Length; i++)
            {
                // Each button receives its own index, so onPress can tell which button sent the
                // event, along with a flag and the pointer data.
                _actionButtons[i].Listen(i, onPress);
            }

            _settingsButton.Listen(onPause);
            _photoButton.Listen(onPhoto);
            _mapButton.Listen(onMap);
            _backpackButton.Listen(onBackpack);
            _craftingButton.Listen(onCrafting);
            _replaceButton.Listen(onReplace);
            _buttonDubli.Listen(onDubli);
            _onBackpack = onBackpack;

            // The damage label starts hidden; ShowEnemyDamage later sets its text and fires its
            // animator trigger.
            _damageText.gameObject.SetActive(false);
            
            // Tutorial hooks are set only if the tutorial has already started when Listen runs.
            if (UITutorialView.IsStart)
            {
                ListenTutorial();
            }
        }

        public override void Unlisten()
        {
            // Both pads are stopped first, then their listeners are released through IJoypad.
            LookTouchpad.StopMove();
            MoveTouchpad.StopMove();
            UnlistenIJoypad(_joystickLook);
            UnlistenIJoypad(_joystickMove);

            for (int i = 0; i < _actionButtons.Length; i++)
            {
                _actionButtons[i].Unlisten();
            }

            _settingsButton.Unlisten();
            _mapButton.Unlisten();
            _backpackButton.Unlisten();
            _craftingButton.Unlisten();
            _replaceButton.Unlisten();
            _buttonDubli.Unlisten();
        }

        public void VisiblePhotoButton(bool show)
        {
            if (_photoButton)
            {
                _photoButton.gameObject.SetActive(show);
            }
        }

        private void UnlistenIJoypad(GameObject joystick)
        {
            // Unity's bool conversion also treats a destroyed object as missing, so this returns
            // early after logging instead of throwing.
            if (!joystick)
            {
                Debug.LogErrorFormat("[{0}] gameObject == null", new object[]
                {
                    GetType()
                });
                return;
            }

            var component = joystick.GetComponent<IJoypad>();

            if (component == null)
            {
                Debug.LogErrorFormat("[{0}] IJoypad == null in {1}", new object[]
                {
                    GetType(),
                    joystick.name
                });
                return;
            }

            component.Unlisten();
        }

        private void ListenTutorial()
        {
            // Each handler removes itself on its first touch, so it runs once per ListenTutorial.
            MoveTouchpad.OnTouch += OnTouchMove;
            LookTouchpad.OnTouch += OnTouchLook;
            _tutorialView.Listen();
            _tutorialView.StartTutorial();
        }

        private void OnTouchLook()
        {
            LookTouchpad.OnTouch -= OnTouchLook;
            // _listenStep blocks a second registration while a look listener is still pending.
            if (_listenStep) return;
            _stepDone.Listen(OnLookDone);
            _listenStep = true;
        }

        private void OnLookDone(string obj)
        {
            // Steps other than "Look" are ignored; the listener is removed only once the look step
            // is reported.
            if (obj != "Look" || !_listenStep) return;
            _stepDone.Unlisten(OnLookDone);
            _listenStep = false;
        }

        private void OnTouchMove()
        {
            MoveTouchpad.OnTouch -= OnTouchMove;
            // Two seconds after the first move touch, the stick is stopped and the "Move" step is
            // fired through the tutorial step service.
            DOVirtual.DelayedCall(2.0f, delegate
            {
                MoveTouchpad.StopMove();
                _stepDone.Fire("Move");
            });
        }

        public void SetDublonButton(bool active)
        {
            if (!_buttonDubli) return;
            
            _buttonDubli.gameObject.SetActive(active);
        }

        public void SetPower(float amount)
        {
            // The amount is clamped to 0..1; for example, 1.4 becomes 1 and -0.2 becomes 0.
            _power.Set(Mathf.Clamp(amount, 0.0f, 1f));
        }

        public void SetAction(int index, string icon, bool use = false, float durability = 0)
        {
            // index must be in 0..GetAmountActionButtons()-1; the icon name is resolved to a
            // sprite before it is applied.
            _actionButtons[index].SetSprite(global::Other.UISupport.UISupport.GetSprite(icon), use);
            _actionButtons[index].SetDurability(durability);
        }

        public int GetAmountActionButtons()
        {
            return _actionButtons.Length;
        }

        public void OnScreenStateChange(ScreenState obj)
        {
            // Clears any damage number left over when the screen changes.
            if ((bool)_damageText)
            {
                _damageText.text = string.Empty;
            }
            this._opened = obj;
            // Any state other than Game stops the move stick, if one has been assigned.
            if (this._opened != ScreenState.Game && MoveTouchpad)
            {
                MoveTouchpad.StopMove();
            }
        }

        public void DublonClose()
        {
            try
            {
                // DOKill(true) completes any running tween first so repeated calls don't stack.
                // The shake then lasts 0.2 seconds with strength 1, vibrato 10, randomness 90 and
                // fade-out.
                _buttonDubli.transform.DOKill(true);
                _buttonDubli.transform.DOShakePosition(0.2f, 1, 10, 90, false, true);
            }
            catch (NullReferenceException e)
            {
                // A missing button is only logged here, and the exception is not rethrown.
                Debug.LogError(e.Message);
            }
        }

        public void SetDublonTime(string time)
        {
            _dublonTime.text = time;
        }

        public void ShowItemGet(ItemAdd item)
        {
            if (_itemAdd == null) return;
            _itemAdd.ShowItemGet(item);
        }

        public void ShowDublonDescription()
        {
            _animDublonDescr.SetTrigger("Show");
        }

        public void SetBlink(int index, bool cond)
        {
            _actionButtons[index].Blink(cond);
        }

        public void SetAmmo(int index, int amountAmmo)
        {
            _actionButtons[index].SetAmmo(amountAmmo);
        }

        public void ActivateActionButton(int index)
        {
            for (int i = 0; i < _actionButtons.Length; i++)
            {
                // Only the button at index becomes main; an index out of range leaves no button
                // main.
                _actionButtons[i].SetButtonMain(i == index);
            }
        }

        private void LateUpdate()
        {
            if (_windows != null)
            {
                // Exit runs only when exactly one window is open; with two windows open, Escape
                // does nothing here.
                if (_windows.OpenWindows() == 1 && Input.GetKeyUp(KeyCode.Escape) && _exitGame != null)
                {
                    _exitGame();
                }
            }
        }

        public void ShowActionButtons(bool cond)
        {
            for (var i = 0; i < _actionButtons.Length; i++)
            {
                // Missing entries are skipped rather than throwing.
                if (_actionButtons[i] == null || _actionButtons[i].gameObject == null)
                    continue;
                _actionButtons[i].Show(cond, null);
            }
        }

        public void ShowAroundButtons(bool cond)
        {
            if (_backpackButton != null && _backpackButton.gameObject != null)
            {
                _backpackButton.Show(cond, null);
            }
            _craftingButton.Show(cond, null);
            _mapButton.Show(cond, null);
        }

        public void PressActionButton(int index)
        {
            // Simulates a tap with null event data: a click on the interactable, a pointer down
            // now, and a pointer up 0.1 seconds later through DOTween.
            _actionButtons[index].GetComponent<InteractableComponent>().OnPointerClick(null);
            _actionButtons[index].OnPointerDown(null);
            DOVirtual.DelayedCall(0.1f, (() =>
            {
                _actionButtons[index].OnPointerUp(null);
            }));
        }

        public void SetInteractable(string uid)
        {
            foreach (var _interactable in _interactables)
            {
                // Every action button must carry an InteractableComponent, because the entries
                // cached in Awake are used without null checks.
                _interactable.SetComponentUid(uid);
            }
        }

        public void ShowButtons(bool showMap, bool showHome, bool showReplace)
        {
            // Icons change only while the map button is active in the hierarchy. Home takes
            // priority over map: showHome alone decides the home icon and hides the map icon, and
            // when both flags are false the lock shows.
            if (_mapButton.gameObject.activeInHierarchy)
            {
                _iconMap.gameObject.SetActive(showMap && !showHome);
                _iconHome.gameObject.SetActive(showHome);
                _iconLock.gameObject.SetActive(!showMap && !showHome);
            }

            _replaceButton.gameObject.SetActive(showReplace);
        }

        public void SelectMapButton(bool select)
        {
            _mapButton.ShowSelect(select);
        }
        
        public void SelectHomeButton(bool select)
        {
            _mapButton.ShowSelect(select);
        }
        public void SelectCraftButton(bool select)
        {
            _craftingButton.ShowSelect(select);
        }

        public void ShowEnemyDamage(int amount)
        {
            // Returns early if this panel, its label or its animator has been destroyed, for
            // example when damage arrives after the HUD is gone.
            if (this == null || this.gameObject == null || _damageText == null ||
                _damageAnimator == null) return;

            _damageText.text = amount.ToString();
            _damageAnimator.SetTrigger("Damage");
        }

        public void ShowRedButtonForCraft(bool show)
        {
            _craftRedMark.SetActive(show);
        }
    }
}
