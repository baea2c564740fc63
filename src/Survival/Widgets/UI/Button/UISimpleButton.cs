/*
 * Base UI button that runs one stored click callback and keeps a static flag, shared by all
 * instances, recording pointer down and up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    [RequireComponent(typeof(Image))]
    public class UISimpleButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Set on pointer down and cleared on pointer up of whichever button gets the event.
        /// </summary>
        public static bool IsPressed { get; private set; }

        private Action _onClick;

        /// <summary>
        /// Replaces any earlier callback; only one is kept.
        /// </summary>
        public void Listen(Action onClick)
        {
            _onClick = onClick;
        }

        public void Listen<T>(Action<T> onClick, T value)
        {
            // Captures value so that the handler receives it on each click.
            _onClick = () => onClick(value);
        }

        public virtual void Unlisten()
        {
            _onClick = null;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            IsPressed = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            IsPressed = false;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A disabled component or a missing listener makes the click do nothing.
            if (enabled && _onClick != null)
                _onClick();
        }
    }
}
