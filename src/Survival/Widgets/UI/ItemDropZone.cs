/*
 * Forwards a UI drop onto this object to one registered callback, without the event data; a later
 * Listen replaces the earlier callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI
{
    public class ItemDropZone : MonoBehaviour, IDropHandler
    {
        private Action _onDrop;

        public void Listen(Action onDrop)
        {
            _onDrop = onDrop;
        }

        public void Unlisten()
        {
            _onDrop = null;
        }

        public void OnDrop(PointerEventData eventData)
        {
            _onDrop?.Invoke();
        }
    }
}
