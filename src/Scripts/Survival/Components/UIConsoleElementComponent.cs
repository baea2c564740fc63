/*
 * Shows one reusable pop-up message with an icon, a background and text. Show places it, fades it
 * in over 0.2 s, holds it for 1 s, fades it out over 0.4 s, then calls Hide, which deactivates it
 * and runs the caller's onHide. IsFree reports an inactive element as ready for reuse. Move sets a
 * target that Update slides toward at 100 units per second.
 */
using System;
using DG.Tweening;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Components
{
    public class UIConsoleElementComponent : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        
        [SerializeField]
        private Text _label;

        [SerializeField]
        private Image _background;

        [SerializeField]
        private CanvasGroup _canvas;

        private float _size;
        private Vector3 _position;
        
        public void Show(Vector3 position, string icon, string text, string background, Action onHide)
        {                
            // Hide invokes this with no null check, so Hide needs a prior Show with a non-null
            // onHide.
            _onHide = onHide;
            
            transform.position = position;
            
            UISupport.SetSprite(_icon, icon);
            UISupport.SetSprite(_background, background);
            _label.text = text;
            
            var sequence = DOTween.Sequence();
            
            // Alpha is zeroed before activation so the element doesn't appear fully visible for a
            // frame before the fade starts.
            _canvas.alpha = 0;
            gameObject.SetActive(true);
            
            sequence.Append(UISupport.DoAlpha(_canvas, 1, 0.2f));
            
            sequence.AppendInterval(1);
            
            sequence.Append(UISupport.DoAlpha(_canvas, 0, 0.4f));
            
            sequence.AppendCallback(Hide);
            
            // Placed last among its siblings so it draws above older messages.
            transform.SetAsLastSibling();
        }

        public void Move(Vector3 position)
        {
            _position = position;
        }

        private void Update()
        {
            // Update moves toward _position whenever the two differ, so the latest Move target
            // overrides the position set in Show.
            if (transform.position != _position)
            {
                transform.position = Vector3.MoveTowards(transform.position, _position, 100 * Time.deltaTime);
            }
        }

        private Action _onHide;

        public void Hide()
        {
            gameObject.SetActive(false);
            _onHide();
        }

        public bool IsFree => gameObject.activeSelf == false;
    }
}
