/*
 * Unity panel for the replace flow. It holds the cancel, rotate, replace, remove, upgrade and
 * get-for-replace buttons, a max-level marker and a reload progress bar. The panel manager
 * supplies callbacks through Listen and switches layouts with ShowCancel, ShowCustom and ShowAll.
 * Show(false) hides the visible buttons, waits for the cancel button's hide to finish, then
 * deactivates the panel and runs the caller's callback. Escape triggers the stored cancel callback
 * once per Listen.
 */
namespace Construct.Replace.View
{
	using System;
	using Acme.Gui.Abstractions;
	using Acme.Helpers;
	using InteractableInterface.StandartView;
	using Survival.Widgets.UI.Button;
	using Survival.Widgets;
	using UnityEngine;

	public class ReplacePanel : AbstractPanel
	{
		[SerializeField] private UIAnimatorButton _cancel;
		[SerializeField] private UIAnimatorButton _rotate;
		[SerializeField] private UISimpleButton _replace;
		[SerializeField] private UIAnimatorButton _remove;
		[SerializeField] private UIAnimatorButton _upgrade;
		[SerializeField] private UISimpleButton _getForReplace;
		[SerializeField] private GameObject _maxLevel;
		[SerializeField] private Animator _replaceAnimator;

		[SerializeField] private UIRoundProgressBar _progress;

		private Action _onCancel;

		private InteractableComponent _interactable;
		private Animator _getButtonAnimator;

		private void Awake()
		{
			// Cached once so SetInteractable can set the uid on the replace button's
			// InteractableComponent.
			_interactable = _replace.GetComponent<InteractableComponent>();
		}

		public void Listen(Action onCancel, Action onRotate, Action onReplace, Action onRemove, Action onUpgrade, Action onGetForReplace)
		{
			// Kept separately so LateUpdate can invoke it when Escape is released.
			_onCancel = onCancel;

			_cancel.Listen(onCancel);
			_rotate.Listen(onRotate);
			_replace.Listen(onReplace);
			_remove.Listen(onRemove);
			_upgrade.Listen(onUpgrade);
			_getForReplace.Listen(onGetForReplace);
		}

		public override void Unlisten()
		{
			_cancel.Unlisten();
			_rotate.Unlisten();
			_replace.Unlisten();
			_remove.Unlisten();
			_upgrade.Unlisten();
			_getForReplace.Unlisten();
		}

		public void HideAll()
		{
			_getForReplace.gameObject.SetActive(false);
			_replace.gameObject.SetActive(false);
			_rotate.gameObject.SetActive(false);
			_remove.gameObject.SetActive(false);
			_upgrade.gameObject.SetActive(false);
			_cancel.gameObject.SetActive(false);
		}

		public void Show(bool cond, Action endHide = null)
		{
			if(cond)
			{
				gameObject.SetActive(true);
			}
			else
			{
				_replace.gameObject.SetActive(false);
				SetBlinking(false);

				// Only visible buttons are animated out; activeSelf together with
				// activeInHierarchy means the button is active and under an active parent.
				if(_rotate.gameObject.activeSelf && _rotate.gameObject.activeInHierarchy) _rotate.Show(false);
				if(_remove.gameObject.activeSelf && _remove.gameObject.activeInHierarchy) _remove.Show(false);
				if(_upgrade.gameObject.activeSelf && _upgrade.gameObject.activeInHierarchy) _upgrade.Show(false);

				// The panel is deactivated only inside the cancel button's hide callback, and
				// endHide runs after that.
				_cancel.Show(false, ()=> 
				{
					_getForReplace.gameObject.SetActive(false);
					gameObject.SetActive(false);
					if(endHide != null) endHide();
				});
			}
		}

		public void ShowCancel()
		{
			_rotate.Deactivate();
			_replace.Deactivate();
			SetBlinking(false);
			_remove.Deactivate();
			_upgrade.Deactivate();

			// The cancel button is shown only when it is not already visible, so a visible button
			// is not shown again.
			if(!_cancel.gameObject.activeSelf || !_cancel.gameObject.activeInHierarchy)
				_cancel.Show(true);
		}

		public void ShowGetForReplace(bool show)
		{
			_getForReplace.gameObject.SetActive(show);
		}

		public void BlinkGetForReplace()
		{
			// The animator is looked up on first use and cached; a button without one makes this a
			// no-op.
			if(_getButtonAnimator == null)
			{
				_getButtonAnimator = _getForReplace.GetComponent<Animator>();
			}

			if(_getButtonAnimator == null) return;
			_getButtonAnimator.SetTrigger("Blink");
		}

		public void ShowMaxLevel(bool cond)
		{
			_maxLevel.gameObject.SetActive(cond);
		}

		public void ShowAll()
		{
			if(!_rotate.gameObject.activeSelf || !_rotate.gameObject.activeInHierarchy) _rotate.Show(true);
			if(!_remove.gameObject.activeSelf || !_remove.gameObject.activeInHierarchy) _remove.Show(true);
			if(!_upgrade.gameObject.activeSelf || !_upgrade.gameObject.activeInHierarchy) _upgrade.Show(true);
			_replace.Activate();

			SetBlinking(true);
		}

		public void ShowCustom()
		{
			if(!_cancel.gameObject.activeSelf || !_cancel.gameObject.activeInHierarchy) _cancel.Show(true);
			if(!_rotate.gameObject.activeSelf || !_rotate.gameObject.activeInHierarchy) _rotate.Show(true);
			_replace.Activate();
			SetBlinking(true);

			_remove.Deactivate();
			_upgrade.Deactivate();
		}

		public void SetBlinking(bool cond)
		{
			if(_replaceAnimator == null) return;

			// The Cond bool on the replace animator switches blinking on or off.
			_replaceAnimator.SetBool("Cond", cond);
		}

		private void LateUpdate()
		{
			// The callback is cleared after one Escape, so further presses do nothing until Listen
			// runs again.
			if(_onCancel == null) return;
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				_onCancel();
				_onCancel = null;
			}
		}

		public void SetInteractable(string uid)
		{
			_interactable.SetComponentUid(uid);
		}

		public void StartReload(float delay)
		{
			// Progress starts only when the bar exists and is active and enabled.
			if(_progress != null && _progress.isActiveAndEnabled)
			{
				_progress.StartProgress(delay);
			}
		}
	}
}
