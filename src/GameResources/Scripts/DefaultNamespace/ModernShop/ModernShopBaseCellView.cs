/*
 * Base for shop cell views. MainSet applies the common Data fields (name, price or video marker,
 * ribbon, width, description), then calls the subclass's Set. The optional UI references are
 * null-checked, so a cell variant can leave them out. Listen passes the cell's uid to the click
 * callback.
 */
using System;
using System.Collections.Generic;
using ModernShop.Cells;
using Survival.Widgets.UI.Button;
using Survival.Views.HintStatus;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    public abstract class ModernShopBaseCellView : MonoBehaviour
    {
        [SerializeField] protected GameObject _imgCoin;
        [SerializeField] protected Text _name;
        [SerializeField] protected UISimpleButton _button;
        [SerializeField] protected Text _price;
        [SerializeField] protected ModernShopRibbon _ribbon;
        [SerializeField] protected Text _description;
        [SerializeField] protected GameObject _videoImage;

        /// <summary>
        /// Returns this so the call can be chained after instantiation.
        /// </summary>
        public ModernShopBaseCellView MainSet(Data data)
        {
            SetName(data.Name);
            SetPrice(data.Price, data.ForVideo);
            SetRibbon(data.TypeRibbon);
            SetWidth(data.Width);
            SetDescription(data.Description);
            // Set runs last, so a subclass can override what the common setters wrote.
            Set(data);

            return this;
        }

        protected abstract void Set(Data data);

        public void Listen(Action<string> onClick,string uid)
        {
            if (_button != null)
                _button.Listen(onClick, uid);
        }

        public void Unlisten()
        {
            if (_button !=null)
                _button.Unlisten();
        }

        private void SetRibbon(TypeRibbon type)
        {
            if (_ribbon != null)
            {
                type = TypeRibbon.None;
                _ribbon.Set(type);
            }
        }

        private void SetName(string text)
        {
            if (_name != null)
                _name.text = text;
        }
        
        private void SetWidth(float width)
        {
            // Only the width changes; the current height is kept.
            var tr = GetComponent<RectTransform>();
            tr.sizeDelta = new Vector2(width, tr.sizeDelta.y);
        }

        private void SetPrice(string price,bool forVideo)
        {
            // Without a price text nothing here runs, including the video icon toggle.
            if (_price == null) return;
            // Video offers hide the price and coin and show the video icon; the price text is
            // still written.
            _price.gameObject.SetActive(!forVideo);
            
            if (_imgCoin != null)
                _imgCoin.SetActive(!forVideo);
            
            if(_videoImage!=null)
                _videoImage.SetActive(forVideo);
            
            _price.text = price;
        }
        
        private void SetDescription(string description)
        {
            if (_description != null)
                _description.text = description;
        }

        /// <summary>
        /// The fields that MainSet and the subclass Set methods read for one cell.
        /// </summary>
        public class Data
        {
            public string Name;
            public string Description;
            public string Price;
            public bool ForVideo;
            public string Icon;
            public TypeRibbon TypeRibbon = TypeRibbon.None;
            public List<Item> Items = new List<Item>();
            /// <summary>
            /// Quantity starts with one zero entry while Items starts empty; subclasses read
            /// Quantity[i] for each item index.
            /// </summary>
            public List<int> Quantity = new List<int>{0};
            public bool IsCraft;
            public float Width;
            public bool IsAlwaysOpen;

            public string ButtonName;
            public bool Enabled;
        }
    }
}
