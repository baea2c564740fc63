/*
 * A clickable UI object bound to an item model. SetItem stores the item, and Name and Icon read
 * its uid and icon, returning empty strings when no item is set. A pointer click fires the
 * injected DescriptionClick signal with this object. Subclasses can override OnPointerClick and
 * call Click themselves, as the long-press variant does.
 */
using System;
using Acme.Localization.Controllers;
using Containers.Models;
using Acme.Gui;
using InteractableDescription.Signals;
using InteractableDescription.Test;
using InteractableDescription.Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace InteractableDescription.Views
{
    public class ItemObjectDescription : BaseObjectDescription, IPointerClickHandler
    {
        [SerializeField]
        private string _name;
        
        protected Things.Models.Item _item;

        [Inject]
        protected DescriptionClick _onClick;

        private ObjectDescriptionType _type = ObjectDescriptionType.Item;

        public override ObjectDescriptionType Type 
        {
            get { return ObjectDescriptionType.Item; }
        }

        /// <summary>
        /// _name gets the uid only if an item was already set when Awake runs. Later SetItem calls
        /// do not update it.
        /// </summary>
        void Awake ()
        {
         	_name = Name;
        }
        
        public override string Name
        {
            get { return _item != null ? _item.Uid.Uid : string.Empty; }
        }

        public override string Icon
        {
            get { return _item != null ? _item.Icon : string.Empty; }
        }

	    public void SetItem(Things.Models.Item item)
	    {
	    	_item = item;
	    }

	    public virtual void OnPointerClick(PointerEventData eventData)
        {
            Click();
        }
	    /// <summary>
	    /// With no item set the click fires nothing.
	    /// </summary>
	    protected void Click()
	    {
	    	if (_item == null)
		    {
				return;
			}
            	
            _onClick.Fire(this);   
	    }
    }
}
