/*
 * Turns a click on the map into one of three outcomes. A press that moved more than 10 pixels
 * counts as a drag and is dropped. Otherwise UI hits on the "Marker" layer are checked for an
 * IWorldButton, and the first one found is clicked. If none is found, Misclick fires and a physics
 * ray from the press point looks for a LocationView, firing LookAt with its Uid.
 */
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button.Interfaces;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Survival.Map
{
    public class UIWorldRaycasterView : AbstractPanel, IPointerClickHandler
    {
        [Inject] private MapSignals.LookAt _lookAt;
        [Inject] private MapSignals.Misclick _misclick;

        private Camera _cam;
        private int _layerMarker;
        private int _maskMarker;

        private void Start()
        {
            // NameToLayer gives a layer index compared against GameObject.layer, while GetMask
            // gives a bit mask for Physics.Raycast.
            _layerMarker = LayerMask.NameToLayer("Marker");
            _maskMarker = LayerMask.GetMask("Marker");
            _cam = Camera.main;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var distance = Vector2.Distance(eventData.pressPosition, eventData.position);

            // Pressed at (100,100) and released at (106,108) is exactly 10 pixels apart and still
            // counts as a click.
            if (distance > 10f)
            {
                return;
            }
            
            var list = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, list);

            list.RemoveAll(f => f.gameObject.layer != _layerMarker);

            foreach (var item in list)
            {
                if (ClickButton(item.gameObject))
                {
                    return;
                }
            }

            _misclick.Fire();
            RaycastWorldSpace(eventData.pressPosition); 
        }

        private bool ClickButton(GameObject obj)
        {
            var button = obj.GetComponent<IWorldButton>();

            if (button != null)
            {
                button.OnClick();
                return true;
            }

            return false;
        }

        private void RaycastWorldSpace(Vector2 position)
        {
            var ray = _cam.ScreenPointToRay(position);
            if (Physics.Raycast(ray, out var hit, 1000f, _maskMarker))
            {
                var locationView = hit.transform.GetComponent<LocationView>();

                if (locationView != null)
                {
                    _lookAt.Fire(locationView.Uid);
                }
            }
        }
    }
}
