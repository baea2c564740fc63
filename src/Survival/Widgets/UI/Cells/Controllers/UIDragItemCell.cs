/*
 * Shows one inventory slot (item icon, quantity or damage label, durability bar and availability
 * animation) and lets the player drag its item onto another slot. An owner wires callbacks through
 * Listen, ListenEndDrag and ListenSet, then calls Set(Cell) whenever the slot's contents change.
 * When the pointer is pressed, the click callback receives this slot's index and storage. Dragging
 * moves the shared UIDragItem with the pointer. On release, the IEndDrag under the pointer runs
 * its own drag callback, and then this slot's end-drag callback receives the target object.
 * _active records whether the item graphics are on, so Active and Clear only toggle visuals when
 * that state changes.
 */
using System;
using Acme.Helpers;
using Containers;
using Containers.Models;
using InteractionObjects.LongUnlock;
using Other.UISupport;
using Survival.Weapon.Models;
using Things.Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Survival.Widgets.UI.Cells_Controllers {
    public class UIDragItemCell : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IPointerUpHandler, IEndDragHandler, IEndDrag {
        [SerializeField]
        private Image _select;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Gradient _damageColor;
        [SerializeField]
        private Slider _health;
        [SerializeField]
        private Image _bar;
        [SerializeField]
        private Image _iconBacground;
        [SerializeField]
        private Text _label;
        [SerializeField]
        private Text _labelBackground;
        [SerializeField]
        private Animator _anim;
        [SerializeField]
        private GameObject _weaponIcons;
        /// <summary>
        /// Optional weapon data. When it is null, weapon slots keep the quantity label instead of
        /// showing damage.
        /// </summary>
        [Inject]
        private WeaponModels _weapons;

        private Action<int, IStorage> _onClick;
        private float _size;
        private Action<int, IStorage> _onDrag;
        private UIDragItem _dragItem;
        private int _index;
        private IStorage _storage;
        /// <summary>
        /// The animator parameter hashes are computed once per instance and reused in SetBool.
        /// </summary>
        private readonly int _animBlink = Animator.StringToHash("Blink");
        private readonly int _animAvailable = Animator.StringToHash("CellAvailable");
        private Action _onBeginDrag;
        private Action<GameObject> _onEndDrag;
        /// <summary>
        /// True while the item icon and label are enabled. Active returns early when it is already
        /// true, and Clear returns early when it is false. The two-argument SetBackground also
        /// resets it.
        /// </summary>
        private bool _active;
        /// <summary>
        /// Set only by the two-argument SetBackground. When true, Clear re-enables the background
        /// icon and label after hiding the item graphics.
        /// </summary>
        private bool _isBackground;
        private Action _onSet;
        private bool _isAvailable;
        private Things.Models.Item _item;

        /// <summary>
        /// The health bar starts hidden and appears only once RefreshHealth receives a durability
        /// above zero.
        /// </summary>
        private void Awake() {
            _health.Deactivate();
        }

        /// <summary>
        /// Pushes _isAvailable to the animator; it is false until a Set call has stored a cell's
        /// availability.
        /// </summary>
        private void Start() {
            SetAvailable();
        }

        #region API

        /// <summary>
        /// onClick fires when the pointer is pressed on this slot. onDrag fires when this slot is
        /// the drop target, through EndDrag. Both receive this slot's index and storage, so the
        /// owner can tell which slot acted.
        /// </summary>
        public void Listen(int index, Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem, IStorage storage) {
            _onClick = onClick;
            _onDrag = onDrag;
            _dragItem = dragItem;
            _index = index;
            _storage = storage;
        }

        public void ListenSet(Action onSet) {
            _onSet = onSet;
        }

        /// <summary>
        /// The same durability value drives the slider and the gradient position, so it is read in
        /// the gradient's 0..1 range. For example, 0.25 colours the bar from a quarter of the way
        /// along the gradient. Values of zero or below hide the bar.
        /// </summary>
        private void RefreshHealth(float durability) {
            if (_health == null) return;
            _health.gameObject.SetActive(durability > 0);
            _health.value = durability;
            _bar.color = _damageColor.Evaluate(durability);
        }

        public void UnlistenSet() {
            _onSet = null;
        }

        private void SetAvailable() {
            if (_anim == null) return;
            _anim.SetBool(_animAvailable, _isAvailable);
        }

        public void SetBlink(bool cond) {
            _anim.SetBool(_animBlink, cond);
        }

        public void Unlisten() {
            _onClick = null;
            _onDrag = null;
        }

        public void ListenEndDrag(Action onBeginDrag, Action<GameObject> onEndDrag) {
            _onBeginDrag = onBeginDrag;
            _onEndDrag = onEndDrag;
        }

        public void UnlistenEndDrag() {
            _onBeginDrag = null;
            _onEndDrag = null;
        }

        /// <summary>
        /// A cell with no Thing, or a Thing whose icon string is null or empty, clears the slot and
        /// forgets the item.
        /// </summary>
        public void Set(Cell cell) {
            if (cell.Thing == null) {
                _item = null;
                Clear();
                return;
            }

            _item = cell.Thing;
            var icon = cell.Thing.Icon;
            // A quantity of 0 shows no number. A quantity of 5 shows "5".
            var label = cell.Quantity == 0 ? string.Empty : cell.Quantity.ToString();
            var available = cell.IsAvailable;
            if (!string.IsNullOrEmpty(icon)) {
                // Redraws only when the sprite name or the label text differ from what is shown,
                // which also keeps _onSet from firing for unchanged content. For weapons and
                // clothing the compared label is the quantity text, while the shown text is the
                // damage or empty.
                if (_icon.sprite == null || _icon.sprite.name != icon || _label.text != label) {
                    _icon.enabled = true;
                    UISupport.SetSprite(_icon, icon);
                    _label.enabled = true;
                    _weaponIcons.Deactivate();
                    // 22 is the size for counts. Weapon damage switches it to 13 below.
                    _label.fontSize = 22;
                    switch (cell.Thing.Kind) {
                        case ThingClass.Weapon:
                        case ThingClass.LongrangedWeapon:
                            _weaponIcons.Activate();
                            if (_weapons != null) {
                                var weapon = _weapons.Get(cell.Thing.Uid.Uid);
                                // The label shows the weapon's maximum damage truncated to an
                                // integer. For example, 37.8 shows "37".
                                label = ((int) weapon.MaxDamage).ToString();
                                _label.fontSize = 13;
                            }

                            break;
                        case ThingClass.Hat:
                        case ThingClass.Cape:
                        case ThingClass.Pants:
                        case ThingClass.Boots:
                            // Clothing slots show no number at all.
                            label = string.Empty;
                            break;
                    }

                    _label.text = label;
                    // An item hides any placeholder background set by SetBackground.
                    _iconBacground.enabled = false;
                    _labelBackground.enabled = false;
                    if (_onSet != null) _onSet();
                }

                // Availability and health are refreshed on every Set, even when the redraw above
                // was skipped.
                _isAvailable = available;
                SetAvailable();
                RefreshHealth(cell.DurabilityPercent);
                // Assigning replaces any earlier durability callback on this Cell. The closure
                // keeps updating this slot, and clears it once durability reaches 0 or below.
                // Cells with no durability get no callback.
                if (cell.Durability > 0) {
                    cell.OnUpdateDurability = () => {
                        RefreshHealth(cell.DurabilityPercent);
                        if (cell.Durability <= 0) {
                            Clear();
                        }
                    };
                }

                Active();
            }
            else {
                Clear();
            }
        }

        public bool IsItem() {
            return _item != null;
        }

        /// <summary>
        /// Puts the slot in placeholder mode: shows the background icon and label, and hides the
        /// item icon, label and health. _active is set to false, so a later Set re-enables the item
        /// graphics through Active.
        /// </summary>
        public void SetBackground(string icon, string label = "") {
            if (!string.IsNullOrEmpty(icon)) {
                if (_iconBacground.sprite == null || _iconBacground.sprite.name != icon || _labelBackground.text != label) {
                    _iconBacground.enabled = true;
                    UISupport.SetSprite(_iconBacground, icon);
                    _labelBackground.enabled = true;

                    _labelBackground.text = label;
                    _icon.enabled = false;
                    _health.Deactivate();
                    _label.enabled = false;
                    _active = false;
                }

                _isBackground = true;
            }
        }

        private void Active() {
            if (_active) return;
            _active = true;
            _icon.enabled = true;
            _label.enabled = true;
        }

        /// <summary>
        /// _item is reset before the early return, so IsItem reports false even when the visuals
        /// were already off. Any exception while hiding is logged by its message and not rethrown.
        /// </summary>
        public void Clear() {
            try {
                _item = null;
                if (!_active) return;
                _active = false;
                _icon.enabled = false;
                _health.Deactivate();
                _label.enabled = false;
                _select.Deactivate();
                _weaponIcons.Deactivate();
                if (_isBackground) {
                    _iconBacground.enabled = true;
                    _labelBackground.enabled = true;
                }
            }
            catch (Exception e) {
                Debug.LogError(e.Message);
            }
        }

        public void ClearBackground() {
            // Uses Unity's object truth test, so it returns when either component is missing or
            // destroyed.
            if (!_iconBacground || !_labelBackground) return;
            _iconBacground.enabled = false;
            _labelBackground.enabled = false;
        }

        /// <summary>
        /// Unlike the two-argument overload, this leaves the item graphics and _isBackground
        /// untouched. A null or empty icon hides the background.
        /// </summary>
        public void SetBackground(string icon) {
            if (string.IsNullOrEmpty(icon)) {
                ClearBackground();
            }
            else {
                _iconBacground.enabled = true;
                _labelBackground.enabled = true;
                UISupport.SetSprite(_iconBacground, icon);
            }
        }

        public void Select() {
            if (_select != null)
                _select.Activate();
        }

        public void Deselect() {
            if (_select != null)
                _select.Deactivate();
        }

        #endregion

        private void BeginDrag(int index) {
            if (_onClick != null)
                _onClick(index, _storage);
        }

        /// <summary>
        /// Fires the click and begin-drag callbacks on every press, whether or not a drag follows.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) {
            BeginDrag(_index);
            if (_onBeginDrag != null) {
                _onBeginDrag();
            }
        }

        /// <summary>
        /// A drag only starts from a slot showing an item that has a click listener. The drag item
        /// receives the sprite name as its icon key, along with the current label text.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) {
            if (!_active) return;
            if (_onClick == null) return;
            _dragItem.SetItem(_icon.sprite != null ? _icon.sprite.name : string.Empty, _label.text);
            _dragItem.transform.position = eventData.position;
        }

        public void OnDrag(PointerEventData eventData) {
            if (eventData == null) return;
            if (_dragItem == null) return;
            _dragItem.transform.position = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData) {
        }

        public void EndDrag() {
            if (_onDrag != null)
                _onDrag(_index, _storage);
        }

        /// <summary>
        /// pointerEnter is the object under the pointer on release, and IEndDrag is looked up on
        /// that object itself. Its EndDrag fires that slot's own drag callback with its index and
        /// storage, before this slot's end-drag callback. A drop elsewhere only hides the drag
        /// item.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData) {
            if (eventData == null) return;
            if (_dragItem != null)
                _dragItem.Hide();
            var temp = eventData.pointerEnter;
            if (!temp) return;
            var onEndDrag = temp.GetComponent<IEndDrag>();
            if (onEndDrag != null) {
                onEndDrag.EndDrag();
                if (_onEndDrag != null) {
                    _onEndDrag(eventData.pointerEnter);
                }
            }
        }
    }
}
