/*
 * Drives the generic item panel. Init writes the texts and sprites, chooses which action buttons
 * appear from the selection and from which callbacks were passed, stores those callbacks, shows
 * the selected cell's quantity and activates the panel. Buttons wired in Start route to private
 * handlers, which either call the stored callbacks or, for removal, the SelectionManager. Hide
 * always runs the base hide before the optional close callback.
 */
using System;
using Acme.Helpers;
using Containers.Controllers;
using Containers.Models;
using InteractableDescription.Enums;
using Other.UISupport;
using Save;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace InteractableDescription.Views
{
    public class ItemDescription : BaseDescription
    {       
        [Inject]
        private SelectionManager _selectionManager;
        
        [SerializeField]
        private Text _title;
        
        [SerializeField]
        private Text _text1;
        
        [SerializeField]	
	    private Text _text2;

	    [SerializeField]
	    private Image _icon;
	    
	    [SerializeField]
	    private Image _background;

	    [SerializeField]	
	    private Text _count;
	    
	    [SerializeField] 
	    private UISimpleButton _buttonRemove;	
	    
	    [SerializeField] 
	    private UISimpleButton _buttonFind;	
	    
	    [SerializeField] 
	    private UISimpleButton _buttonClose;	
	    
	    [SerializeField] 
	    private UISimpleButton _buttonOk;	
	    
	    [SerializeField] 
	    private UISimpleButton _buttonMake;	

	    [SerializeField]
	    private UISimpleButton _buttonRepair;
	    

	    [SerializeField]
	    private UISimpleButton _buttonEquip;
	    
	    private Action _onHide;
	    private Action _onMake;
	    private Action _onRepair;
	    private Action _onEquip;
	    
	    public override DescriptionType Type 
		{
			get { return DescriptionType.Item; }
		}
        
        void Start ()
        {
	        // If wiring a button throws NullReferenceException, the error is logged with the
	        // prefab name. Buttons later in the list are then left unwired.
	        try
	        {
		        _buttonRemove.Listen(Remove);
		        _buttonClose.Listen(Hide);
		        _buttonFind.Listen(Find);
		        _buttonOk.Listen(Hide);
		        _buttonMake.Listen(Make);
		        _buttonRepair.Listen(Repair);
		        _buttonEquip.Listen(Equip);
	        }
	        catch (NullReferenceException)
	        {
		        Debug.LogErrorFormat("[{0}] some button on prefab '{1}' is null!", GetType(), name);
	        }
        }
        
        private void Remove ()
        {
            _selectionManager.OnRemove();
			Hide();
        }
        
        private void Find()
        {
			Debug.Log("<color=red>Метод Find еще не определен!");
        }
        
        /// <summary>
        /// canDrop only allows Remove, and Remove appears only when the SelectionManager also
        /// reports the selection as destructable; otherwise Ok takes its place. Repair and Equip
        /// exclude each other: a non-null onRepair outside sandbox mode shows Repair and hides
        /// Equip, otherwise Equip shows only when onEquip is given. Make likewise needs onMake and
        /// sandbox mode off.
        /// </summary>
        public void Init(string title, string text1, string text2, string icon, string background, RectTransform target, bool canDrop = true, Action onMake = null, Action onHide = null, bool moveable = false, Action onRepair = null, Action onEquip = null)
        {
	        
	        _title.text = title;
            _text1.text = text1;
	        _text2.text = text2;
	        
	        UISupport.SetSprite(_icon, icon);
	        UISupport.SetSprite(_background, background);
	        
	        _onHide = onHide;
	        _target = target.position;
	        _moveable = moveable;

	        if (canDrop && _selectionManager.IsSelectedDesctructable ())
	        {
		        _buttonOk.Deactivate();
		        _buttonRemove.Activate();
	        }
	        else
	        {
		        _buttonOk.Activate();
		        _buttonRemove.Deactivate();
	        }

	        if (onRepair != null && !SaveGameManager.SandboxEnabled)
	        {
		        _buttonRepair.Activate();
		        _buttonEquip.Deactivate();
		        _onRepair = onRepair;
	        }
	        else
	        {
		        // Equip is toggled through its GameObject rather than through Activate and
		        // Deactivate.
		        _buttonEquip.gameObject.SetActive(onEquip != null);
		        _onEquip = onEquip;
		        _buttonRepair.Deactivate();
	        }

	        if (onMake != null && !SaveGameManager.SandboxEnabled)
	        {
		        _buttonMake.Activate();
		        _onMake = onMake;
	        }
	        else
	        {
		        _buttonMake.Deactivate();
	        }
	        
	        UpdateCount();
	        
	        Active();
        }

        /// <summary>
        /// Shows the selected cell's Quantity, or an empty label when nothing is selected.
        /// </summary>
        private void UpdateCount()
        {
	        Cell cell = _selectionManager.Selected;
	        _count.text = cell != null ? cell.Quantity.ToString() : string.Empty;
        }
        
        public override void Hide()
        {
	        base.Hide();
	        
	        if (_onHide != null)
	        {
	        	_onHide.Invoke();  
	        }
        }

        /// <summary>
        /// Make, Repair and Equip do nothing if their callback was never set.
        /// </summary>
        private void Make()
        {
	        if (_onMake != null)
		        _onMake();
        }

        private void Repair()
        {
	        if (_onRepair != null)
		        _onRepair();
        }

        private void Equip()
        {
	        if (_onEquip != null)
		        _onEquip();
        }
    }
}
