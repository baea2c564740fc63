/*
 * Displays one lock slot: the required item's icon with a "quantity/stack size" label, a
 * background placeholder when the slot is empty, a selection highlight, and Animator flags for
 * blinking and availability. The owning display passes in an index, a storage and callbacks
 * through Listen. Pressing the cell reports a click, and dragging moves a shared UIDragItem that
 * shows the cell's icon and count. On release, the cell looks for an IEndDrag component on the
 * object under the pointer and calls its EndDrag, so the drop target reports its own index and
 * storage to its drag callback. Set, SetBackground, Clear and Active switch between the item and
 * background layers.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Gui.Widgets;
using Acme.Helpers;
using Containers;
using Containers.Models;
using Other.UISupport;
using Signals;
using SimpleUI;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace InteractionObjects.LongUnlock
{
    public class UICellForLock : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler , IPointerUpHandler, IEndDragHandler, IEndDrag
    {
        [SerializeField] private Image _highlight;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _iconBacground;
        [SerializeField] private Text _count;
        [SerializeField] private Text _countBackground;
        [SerializeField] private Animator _animator;
        
        private Action<int, IStorage> _onClick;
        private Action<int, IStorage> _onDrag;
        private Action _onBeginDrag;
        private Action<GameObject> _onEndDrag;
        private Action _onSet;
        private UIDragItem _dragItem;
        private int _index;
        private IStorage _storage;
        /// <summary>
        /// True while the item icon and count are shown; Active sets it, and Clear and the
        /// two-argument SetBackground reset it.
        /// </summary>
        private bool _active;
        /// <summary>
        /// Set once a background is applied through the two-argument SetBackground; after that,
        /// Clear brings the background layer back.
        /// </summary>
        private bool _isBackground;
        /// <summary>
        /// Availability last read from the cell in Set; SetAvailable pushes it to the animator.
        /// </summary>
        private bool _isAvailable;

        /// <summary>
        /// Parameter hashes are computed once per instance, so SetBool avoids string lookups on
        /// each call.
        /// </summary>
        readonly int _animBlink = Animator.StringToHash("Blink");
        readonly int _animAvailable = Animator.StringToHash("CellAvailable");
        
        private void Start()
        {
            SetAvailable();
        }
        
        /// <summary>
        /// Supplies the index and storage that every later click and drag callback reports.
        /// </summary>
        public void Listen(int index, Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem, IStorage storage)
        {
            _onClick = onClick;
            _onDrag = onDrag;
            _dragItem = dragItem;
            _index = index;
            _storage = storage;
        }
        
        /// <summary>
        /// The set callback fires only when Set actually changes the icon or label.
        /// </summary>
        public void ListenSet(Action onSet)
        {
            _onSet = onSet;
        }

        public void UnlistenSet()
        {
            _onSet = null;
        }
        
        private void SetAvailable()
        {
            if (_animator == null)
            {
                return;
            }
            
            _animator.SetBool(_animAvailable, _isAvailable);
        }
        
        public void SetBlink(bool cond)
        {
            _animator.SetBool(_animBlink, cond);
        }
        
        public void Unlisten()
        {
            _onClick = null;
            _onDrag = null;
        }
        
        public void ListenEndDrag(Action onBeginDrag, Action<GameObject> onEndDrag)
        {
            _onBeginDrag = onBeginDrag;
            _onEndDrag = onEndDrag;
        }
        
        public void UnlistenEndDrag()
        {
            _onBeginDrag = null;
            _onEndDrag = null;
        }
        
        /// <summary>
        /// Example: quantity 2 with stack size 5 gives the label
        /// "&lt;color=#FF0000&gt;2&lt;/color&gt;/5". The icon and text are reapplied, and the set
        /// callback fired, only when the sprite name or label differs from what is shown.
        /// Availability and Active run on every call.
        /// </summary>
        public void Set(Cell cell)
        {
            if (cell.Thing == null)
                return;
            
            var icon = cell.Thing.Icon;
            var labelText = GetCountText(cell);
            var isAvailable = cell.IsAvailable;
            // A thing without an icon leaves the cell cleared.
            if (string.IsNullOrEmpty(icon))
            {
                Clear();
                return;
            }
            
            if (_icon.sprite == null || _icon.sprite.name != icon || _count.text != labelText)
            {
                _icon.enabled = true;
                UISupport.SetSprite(_icon, icon);
                _count.enabled = true;
                _count.text = labelText;
                _count.fontSize = 22;
                _iconBacground.enabled = false;
                _countBackground.enabled = false;
                
                _onSet?.Invoke();
            }
            _isAvailable = isAvailable;
            SetAvailable();
            Active();
        }
        
        /// <summary>
        /// Shows the background sprite and label in place of the item and clears _active, so the
        /// next Set re-enables the item layer through Active; an empty icon leaves everything
        /// unchanged.
        /// </summary>
        public void SetBackground(string icon, string label = "")
        {
            if (string.IsNullOrEmpty(icon))
                return;
            
            if (_iconBacground.sprite == null || _iconBacground.sprite.name != icon || _countBackground.text != label)
            {
                _iconBacground.enabled = true;
                UISupport.SetSprite(_iconBacground, icon);
                _countBackground.enabled = true;
                _countBackground.text = label;
                _icon.enabled = false;
                _count.enabled = false;
                _active = false;
            }
            
            _isBackground = true;
        }

        private void Active()
        {
            if (_active)
                return;
            
            _active = true;
            _icon.enabled = true;
            _count.enabled = true;
        }
        
        /// <summary>
        /// Does nothing unless the item layer is showing. It also hides the highlight, and brings
        /// the background back only if one was set.
        /// </summary>
        public void Clear()
        {
            if (!_active)
                return;

            _active = false;
            _icon.enabled = false;
            _count.enabled = false;
            _highlight.Deactivate();

            if (!_isBackground)
                return;
            
            _iconBacground.enabled = true;
            _countBackground.enabled = true;
        }
        
        public void ClearBackground()
        {
            // The implicit bool treats missing or destroyed components as false, so the method
            // does nothing without them.
            if (!_iconBacground || !_countBackground)
                return;
            
            _iconBacground.enabled = false;
            _countBackground.enabled = false;
        }
        
        /// <summary>
        /// One-argument calls resolve to this overload rather than to the one with an optional
        /// label, because C# prefers a candidate that needs no default arguments. Unlike that
        /// overload, it leaves _active and _isBackground unchanged and does not hide the item
        /// layer.
        /// </summary>
        public void SetBackground(string icon)
        {
            if (string.IsNullOrEmpty(icon))
                ClearBackground();
            else
            {
                _iconBacground.enabled = true;
                _countBackground.enabled = true;
                UISupport.SetSprite(_iconBacground, icon);
            }
        }
        
        public void Select()
        {
            if (_highlight != null)
            {
                _highlight.Activate();
            }
        }
        
        public void Deselect()
        {
            if (_highlight != null)
            {
                _highlight.Deactivate();
            }
        }

        /// <summary>
        /// Forwards this cell's index and storage to the click callback; it does not touch the drag
        /// item.
        /// </summary>
        private void BeginDrag(int index)
        {
            _onClick?.Invoke(index, _storage);
        }
        
        /// <summary>
        /// Every press reports a click, whether or not a drag follows, and then notifies the
        /// begin-drag listener.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            BeginDrag(_index);
            _onBeginDrag?.Invoke();
        }
        
        /// <summary>
        /// Only a showing, listening cell fills the drag item, passing the sprite's name as the
        /// icon and the current label text.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!_active)
                return;
            
            if(_onClick == null)
                return;

            _dragItem.SetItem(_icon.sprite != null ? _icon.sprite.name : string.Empty, _count.text);
            _dragItem.transform.position = eventData.position;
        }

        /// <summary>
        /// Keeps the drag item under the pointer while dragging.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if(eventData == null)
                return;

            if (_dragItem == null)
                return;


            _dragItem.transform.position = eventData.position;
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Runs on the drop target and reports that cell's own index and storage, not those of the
        /// dragged cell.
        /// </summary>
        public void EndDrag()
        {
            _onDrag?.Invoke(_index, _storage);
        }

        /// <summary>
        /// After hiding the drag item, looks for IEndDrag on the exact object under the pointer.
        /// GetComponent does not search parents, so a drop on a child without the component calls
        /// neither EndDrag nor the end-drag callback.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData == null) return;
            if (_dragItem != null)
            {
                _dragItem.Hide();
            }

            var pointerEnter = eventData.pointerEnter;
            if (!pointerEnter)
                return;

            var endDrag = pointerEnter.GetComponent<IEndDrag>();
            
            if (endDrag != null)
            {
                endDrag.EndDrag();
                _onEndDrag?.Invoke(eventData.pointerEnter);
                return;
            }
        }
        
        /// <summary>
        /// Example: 3 of 3 counts as done and 2 of 3 does not; a stack size of 0 is always done.
        /// </summary>
        public static bool IsDone(Cell cell)
        {
            return cell.Quantity >= cell.StackSize;
        }
        
        /// <summary>
        /// Wraps text in a rich-text color tag; for example, Color.red gives
        /// "&lt;color=#FF0000&gt;text&lt;/color&gt;".
        /// </summary>
        private string InColor(string text, Color color)
        {
            var html = ColorUtility.ToHtmlStringRGB(color);
            return string.Format("<color=#{0}>{1}</color>", html, text);
        }

        /// <summary>
        /// Only the quantity is colored, and only while the slot is not done; the limit stays
        /// plain.
        /// </summary>
        private string GetCountText(Cell cell)
        {
            var value = cell.Quantity;
            var limit = cell.StackSize;
            var valueStr = value.ToString();
            if (!IsDone(cell))
            {
                valueStr = InColor(valueStr, Color.red);
            }

            return valueStr + "/" + limit;
        }
    }
}
