/*
 * Makes its GameObject a clickable hint source: a button added in Awake asks the injected
 * HintStatusManager to show the hint for _uid at _point plus _shift. IShowNow stays true until the
 * manager runs the close callback.
 */
using UnityEngine;
using Zenject;

namespace Survival.Views.HintStatus
{
	public class HintStatusComponent : MonoBehaviour
	{
		[SerializeField] private string _uid;
		[SerializeField] private Transform _point;
		private Vector3 _shift;
		[SerializeField] private HintStatusManager.HintDirection _direction;
		
		[Inject] 
		private readonly HintStatusManager _hintStatusManager;

		private Widgets.UI.Button.UISimpleButton _button;
		private Widgets.UI.Cells_Controllers.UIDragItemCell _cell;
		private UIUpgradableResultSlot _slot;
		
		[HideInInspector] public bool IShowNow = false;
		
		private void Awake()
		{
			_button = gameObject.AddComponent<Widgets.UI.Button.UISimpleButton>();
			_cell = GetComponent<Widgets.UI.Cells_Controllers.UIDragItemCell>();
			_slot = GetComponent<UIUpgradableResultSlot>();
			
			_button.Listen(Click);
		}

		private void Click()
		{
			// A click on a drag cell that currently holds an item shows no hint.
			if (_cell != null)
			{
				if (_cell.IsItem())
				{
					return;
				}
			}

			IShowNow = true;
			
			// Objects that also carry a UIUpgradableResultSlot get an item hint; all others get a
			// status hint.
			var type = _slot == null ? HintStatusView.HintType.Status : HintStatusView.HintType.Item;
				
			_hintStatusManager?.Show(_point.position + _shift, _uid, _direction, type, CloseHint);
		}

		private void CloseHint()
		{
			IShowNow = false;
		}
		
		private void OnDisable()
		{
			// Disabling closes whichever hint the manager is showing, not only this component's.
			_hintStatusManager?.Close();
		}

		public void Set(string uid, Transform point, Vector3 shift, HintStatusManager.HintDirection direction)
		{
			_uid = uid;
			_point = point;
			_shift = shift;
			_direction = direction;
		}

		public void SetUid(string uid)
		{
			_uid = uid;
		}
	}
}
