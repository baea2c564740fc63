/*
 * Fills one effect row with a description, a value and an icon, where the icon is set through
 * UISupport.SetSprite from an image name. The two-argument Set changes only the value and the
 * icon, and leaves the description text as it was.
 */
using Other.UISupport;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace InteractableDescription.Views.Helpers
{
    public class EffectInfoView : MonoBehaviour
    {
        [SerializeField] private Text _descrText;
        [SerializeField] private Text _valueText;
        [SerializeField] private Image _icon;

        public void Set(string descr, string value, string image)
        {
            _descrText.text = descr;
            _valueText.text = value;
            UISupport.SetSprite(_icon, image);
        }

        public void Set(string value, string image)
        {
            _valueText.text = value;
            UISupport.SetSprite(_icon, image);
        }
    }
}
