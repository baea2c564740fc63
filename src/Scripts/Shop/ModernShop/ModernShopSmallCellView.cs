/*
 * Fills a small shop cell. An icon named "max_health" shows a separate max-health image in place
 * of the regular one, which is still given the sprite, and the counter shows the first quantity.
 */
using System;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Acme.Localization.Interfaces;

namespace DefaultNamespace.ModernShop
{
    public class ModernShopSmallCellView : ModernShopBaseCellView
    {
        [SerializeField] private Image _maxhealth_image;
        [SerializeField] private Image _image;
        [SerializeField] private Text _counter;

        protected override void Set(Data data)
        {
            if (data.Icon.Equals("max_health"))
            {
                _maxhealth_image.gameObject.SetActive(true);
                _image.gameObject.SetActive(false);
            }
            else
            {
                _maxhealth_image.gameObject.SetActive(false);
                _image.gameObject.SetActive(true);
            }
            _image.SetSprite(data.Icon);
            // A first quantity of zero or less leaves the counter blank. Quantity must hold at
            // least one entry.
            _counter.text = data.Quantity[0] > 0 ? data.Quantity[0].ToString() : string.Empty;
        }
    }
}
