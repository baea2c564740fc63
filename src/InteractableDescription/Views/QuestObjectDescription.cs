/*
 * Quest variant of the object description: a pointer press toggles the panel, and a marker is
 * placed along the left or right edge of the target rect. Calculate derives corner vectors and
 * gaps from the rect size and then calls Draw, which uses them to slide the marker up or down
 * according to the direction from the panel to _centerVect.
 */
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using InteractableDescription.Test;
using InteractableInterface.Enums;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableDescription.Views
{
    public class QuestObjectDescription : BaseObjectDescription, IPointerDownHandler
    {
        [Inject] private DescriptionClick _onClick;

        private string _name;
        private string _icon;

        public override ObjectDescriptionType Type => ObjectDescriptionType.Quest;
        public override string Name => _name;
        public override string Icon => _icon;

        public void SetName(string name)
        {
            _name = name;
        }
        
        /// <summary>
        /// A press shows a hidden panel and disposes a visible one, so repeated presses alternate
        /// between the two.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!IsVisible)
                Show();
            else
                Dispose();
        }

        protected override void Calculate()
        {
            float cornerX = _target.rect.size.x / 2;
            float cornerY = _target.rect.size.y / 2;

            Vector2 start = new Vector2(-cornerX, -cornerY);
            Vector2 end = new Vector2(cornerX, cornerY);

            // _dotRL is the y part of the normalized corner direction. For a 200x100 rect, end is
            // (100,50), so _dotRL is about 0.447 and _dotRLFull about 0.894.
            _dotRL = Vector3.Dot(end.normalized, Vector3.up);
            _dotUD = Vector3.Dot(end.normalized, Vector3.right);

            _dotRLFull = _dotRL * 2;
            _dotUDFull = _dotUD * 2;

            _vectMin = new Vector3(start.x - _gapX, start.y - _gapY, 0);
            _vectMax = new Vector3(end.x + _gapX, end.y + _gapY, 0);

            float aroowGap = _arrowGap * 2;

            _vector3Up = new Vector3(0, _vectMax.y * 2, 0);
            _vector3Left = new Vector3(_vectMax.x * 2, 0, 0);

            _rightDown = new Vector3(end.x + _gapX, start.y - _gapY);
            _leftUp = new Vector3(start.x - _gapX, end.y + _gapY);
            _leftDown = new Vector3(start.x - _gapX, start.y - _gapY);

            Draw();
            _onScaled();
        }

        protected override void Draw()
        {
            var pos = _centerVect - transform.position;
            float dot = Vector3.Dot(pos.normalized, Vector3.up);
            _currentSide = pos.x <= 0 ? _leftDown : _rightDown;
            // Maps dot from [-_dotRL, _dotRL] to [0,1]. A horizontal direction gives dot 0 and
            // dotP 0.5, which with the doubled _vectMax.y gives a y of 0, the rect's middle.
            // Steeper directions fall outside that range and are held in by the clamp below.
            float dotP = (dot + _dotRL) / _dotRLFull;
            _currentPosition = _currentSide + _vector3Up * dotP;
            _currentPosition.y = Mathf.Clamp(_currentPosition.y, _vectMin.y + _offsetY, _vectMax.y - _offsetY);

            _target.position = _rectTransform.TransformPoint(_currentPosition);
        }
    }
}
