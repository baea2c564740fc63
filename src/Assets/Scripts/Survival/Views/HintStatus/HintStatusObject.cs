/*
 * Holds one directional hint layout: SetTexts fills header and body, and Resize keeps the box
 * width while setting its height from the text rect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.HintStatus
{
    public class HintStatusObject : MonoBehaviour
    {
        [SerializeField] private RectTransform _box;
        [SerializeField] private Text _header;
        [SerializeField] private Text _text;
        [SerializeField] private RectTransform _textRect;
        
        public void SetTexts(string header, string text)
        {
            _header.text = header;
            _text.text = text;
        }

        public void Resize()
        {
            Vector2 size = _box.rect.size;
            // For example, text height 120, anchored y -30 and offsetMin.x 10 give a box height of
            // 120 + 30 + 10 = 160.
            float height = _textRect.rect.height - _textRect.anchoredPosition.y;
            
            size = new Vector2(size.x, height + _textRect.offsetMin.x);
            
            _box.sizeDelta = size;
        }

        public Animator GetAnimator()
        {
            return GetComponent<Animator>();
        }
    }
}
