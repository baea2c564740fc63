/*
 * Displays one shop rubric: icon and name, a selection highlight, a mail counter badge, optional
 * divider lines, a ribbon, a dimmed "soon" state and a red mark. Set hides the optional parts, and
 * the later setters turn each one on as needed.
 */
using System;
using ModernShop.Cells;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    public class RubricButton : UISimpleButton
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _name;
        [SerializeField] private GameObject _selectImage;

        [Header("Только для почты")]
        [SerializeField] private GameObject _mailMark;
        [SerializeField] private Text _mailCounter;

        [Header("Спец. вариации рубрик")]
        [SerializeField] private GameObject _lineUp;
        [SerializeField] private GameObject _lineBottom;
        [SerializeField] private ModernShopRibbon _ribbon;
        [SerializeField] private Text _soon;
        [SerializeField] private GameObject _redMarkImage;

        [Inject] private ModernShopData _data;

        public void Set(string icon, string name)
        {
            _icon.SetSprite(icon);
            _name.text = name;
            _ribbon.gameObject.SetActive(false);
            _lineBottom.gameObject.SetActive(false);
            _lineUp.gameObject.SetActive(false);
            _mailMark.SetActive(false);
            _soon.gameObject.SetActive(false);
        }

        public void Select(bool enable)
        {
            _selectImage.SetActive(enable);
        }

        /// <summary>
        /// The badge shows only for counts above zero, but the text is written either way.
        /// </summary>
        public void SetMailCounter(int count)
        {
            _mailMark.SetActive(count > 0);
            _mailCounter.text = count.ToString();
        }

        public void SetLines(bool lineUp, bool lineBottom)
        {
            _lineUp.SetActive(lineUp);
            _lineBottom.SetActive(lineBottom);
        }

        /// <summary>
        /// Assigning a ribbon also makes it visible, since Set hides it.
        /// </summary>
        public void SetRibbon(TypeRibbon type)
        {
            _ribbon.Set(type);
            _ribbon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Halves the alpha of the icon and name colors while keeping their RGB, then shows the
        /// text in lowercase.
        /// </summary>
        public void SetSoon(string soonText)
        {
            var color = _icon.color;
            color.a = 0.5f;
            _icon.color = color;
            color = _name.color;
            color.a = 0.5f;
            _name.color = color;
            _soon.text = soonText.ToLower();
            _soon.gameObject.SetActive(true);
        }

        public void SetRedMark(bool isRedMark)
        {
            _redMarkImage.SetActive(isRedMark);
        }
    }
}
