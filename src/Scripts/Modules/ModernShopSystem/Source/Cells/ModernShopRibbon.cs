/*
 * Shows a colored ribbon label on a shop cell. It is hidden for TypeRibbon.None; otherwise it is
 * tinted with the color the shop data gives for that type and labeled with the upper-cased enum
 * name. The first child Image and Text are looked up once and then cached.
 */
using DefaultNamespace.ModernShop;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ModernShop.Cells
{
    public class ModernShopRibbon : MonoBehaviour
    {
        #region Variables

        [Inject] private ModernShopData _data;

        private Image _image;
        private Text _text;

        #endregion

        public void Set(TypeRibbon typeRibbon)
        {
            var color = _data.GetRibbonColor(typeRibbon);
            gameObject.SetActive(typeRibbon != TypeRibbon.None);
            
            if (typeRibbon == TypeRibbon.None)
                return;
            
            // The lookups run only on the first Set that shows the ribbon, and
            // GetComponentInChildren also searches this object itself.
            if (_image == null)
                _image = GetComponentInChildren<Image>();
            
            if (_text == null)
                _text = GetComponentInChildren<Text>();
            
            _image.color = color;
            _text.text = typeRibbon.ToString().ToUpper();
        }
    }
}
