/*
 * Fills one sub-message row by setting its icon and background from sprite names and its label
 * from the given text, all in a single Set call.
 */
using Acme.Helpers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.PrimitiveView
{
    public class SubMessage : MonoBehaviour
    {
      [SerializeField]
      private Image _icon;

      [SerializeField]
      private Text _lable;

      [SerializeField]
      private Image _background;

      public void Set( string spriteName, string text, string background )
      {
        _icon.SetSprite( spriteName );
        _lable.text = text;
        _background.SetSprite( background );
      }
    }
}
