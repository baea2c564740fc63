/*
 * A clickable UI object for item-find entries. It keeps its own name and icon strings, filled
 * either from an item model or directly, and fires the injected DescriptionClick signal on click.
 * _uid mirrors the name after each SetItem.
 */
using Containers.Models;
using InteractableDescription.Signals;
using InteractableDescription.Test;
using InteractableDescription.Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableDescription.Views
{
    
    public class ItemObjectFindDescription : BaseObjectDescription, IPointerClickHandler
    {
        [SerializeField]
        private string _uid;
        
        [Inject]
        private DescriptionClick _onClick;

        private ObjectDescriptionType _type = ObjectDescriptionType.ItemFind;
        private string _name = string.Empty;
        private string _icon = string.Empty;

        public override ObjectDescriptionType Type 
        {
            get { return ObjectDescriptionType.ItemFind; }
        }

        public override string Name
        {
            get { return _name; }
        }

        public override string Icon
        {
            get { return _icon; }
        }
        
        /// <summary>
        /// Overwrites the serialized uid with the current name, which is empty unless SetItem has
        /// already run.
        /// </summary>
        void Awake ()
        {
			_uid = Name;
        }

	    public void SetItem(Things.Models.Item item)
	    {
		    // A null item resets both strings to empty, which also turns later clicks into no-ops.
		    if (item != null)
		    {
			    _name = item.Uid.Uid;
			    _icon = item.Icon;
		    }
		    else
		    {
			    _name = string.Empty;
			    _icon = string.Empty;
		    }
		    _uid = _name;
	    }
		
		public void SetItem(string n, string icon)
		{
			_uid = n;
			_name = n;
			_icon = icon;
		}
	 
	    public void OnPointerClick(PointerEventData eventData)
        {
            // An empty name means nothing is bound, so the click is dropped. The signal is also
            // skipped while _onClick is still null.
            if (_name == string.Empty)
            {
				return;
			}
            	
            if (_onClick != null)
            {
                _onClick.Fire(this);    
            }
        }   
    }
}
