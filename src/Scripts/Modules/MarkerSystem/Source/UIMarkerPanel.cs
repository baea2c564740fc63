/*
 * Visual widget for one HUD marker: icon, diamond background, circle, progress slider with timer
 * text, an optional world-space arrow, a flash animation and a press-scale effect. The marker view
 * calls SetIcon, SetRomb and SetColor once on creation. As markers move, it calls SetPosition,
 * Activate or Deactivate, SetTimer and DoFlash. The arrow lives outside the panel, under the
 * scene's WaterMove object, so ShowArrow and Destroy handle it separately.
 */
using DG.Tweening;
using Other;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Markers
{
    public class UIMarkerPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Image _romb;
        [SerializeField] private Image _circleSprite;
        [SerializeField] private Image _sprite;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _arrowPrefab;
        [SerializeField] private Slider _slider;
        [SerializeField] private Text _timer;
        [SerializeField] private Image _fill;
        [SerializeField] private Image _addRomb;

        private const float PRESS_SCALE = 0.85f;
        private const float PRESS_TIME = 0.05f;

        private GameObject _arrow;

        private readonly Color32 _inProcess = new Color32(215, 126, 0, 255);
        private readonly Color32 _processDone = new Color32(113, 211, 22, 255);
        
        /// <summary>
        /// Hashed once so each DoFlash call sets the parameter by id instead of by name.
        /// </summary>
        private static readonly int Flash = Animator.StringToHash("Flash");

        /// <summary>
        /// Height of the diamond image's rect; the view uses it to compute the on-screen clamping
        /// bounds.
        /// </summary>
        public float Size { get{ return _romb.rectTransform.rect.height; } }
        
        public void SetIcon(string icon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                _sprite.enabled = false;
                return;
            }
            UISupport.SetSprite(_sprite, icon);
            _sprite.enabled = true;
        }

        /// <summary>
        /// An empty name hides the diamond. A non-empty one shows it and hides _addRomb, which
        /// SetTimer shows again, so calling SetRomb after SetTimer hides it until the next timer
        /// update.
        /// </summary>
        public void SetRomb(string icon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                _romb.enabled = false;
                return;
            }
            if (_romb != null)
            {
                _romb.enabled = true;
                UISupport.SetSprite(_romb, icon);
            }
            _addRomb.gameObject.SetActive(false);
            _sprite.enabled = true;
        }

        public void SetColor(Color iconColor, Color circleColor)
        {
            _romb.color = iconColor;
            // _addRomb shares the icon color with the diamond, and only the circle takes
            // circleColor.
            _addRomb.color = iconColor;
            _circleSprite.color = circleColor;
        }

        public void Scale(float value)
        {
            transform.localScale = new Vector3(value, value, value);
        }
        
        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void CreateArrow(Vector3 position, float size)
        {
            // With no WaterMove in the scene, no arrow is made, and ShowArrow and Destroy then
            // skip it.
            var obj = FindObjectOfType<WaterMove>();
            if (obj == null)
            {
                return;
            }
            // The arrow is parented under the water object, so it sits in the world rather than
            // the UI. Its position is set after parenting, in world space.
            _arrow = Instantiate(_arrowPrefab, obj.transform, false);
            _arrow.transform.localScale = new Vector3(size, size, size);
            _arrow.transform.position = position;
        }

        public void ShowArrow(bool show)
        {
            if (_arrow != null)
                _arrow.SetActive(show);
        }

        public void SetTimer(string time, float normalTime)
        {
            _timer.text = time;
            _slider.value = normalTime;
            // Only a value of exactly 1 picks the done color; the view's NormalTime caps progress
            // at 1, so finished timers reach it.
            _fill.color = normalTime == 1 ? _processDone : _inProcess;
            _addRomb.gameObject.SetActive(true);
        }

        public void Destroy()
        {
            if (gameObject != null)
                Destroy(gameObject);
            if (_arrow != null)
                Destroy(_arrow);
        }

        public void DoFlash(bool cond)
        {
            // Skipped while the panel is inactive in the hierarchy, so the animator parameter is
            // set only on a shown panel.
            if (!gameObject.activeInHierarchy) return;
            _animator.SetBool(Flash, cond);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Pressing shrinks the diamond's parent to 0.85 over 0.05 seconds with a DOTween
            // tween; releasing returns it to 1 over the same time.
            _romb.transform.parent.DOScale(PRESS_SCALE, PRESS_TIME);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _romb.transform.parent.DOScale(1, PRESS_TIME);
        }
    }
}
