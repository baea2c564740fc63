/*
 * Acts as the root interactable window with the fixed uid "Main" and owns the shared highlight
 * selecter. Awake creates the selecter and moves the HUD interface and HUD controller objects
 * under this view. Select moves the selecter onto the chosen component over coroutines.
 * UpdateState batches update requests so that at most one runs, at the end of a frame.
 */
using System;
using System.Collections;
using Acme.Gui;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.StandartView;
using UnityEngine;
using Zenject;

namespace InteractableInterface.View
{
	public class InteractableView : MonoBehaviour, IInteractableWindow
	{
		[SerializeField] private InteractableSelecter _selecterPref;
		private InteractableSelecter _selecter;
		private Coroutine _routine;
		private Coroutine _routineUpdate;
		private ComponentData _currentComponent;

		private Transform _hudInterface;
		private Transform _controllerInterface;

		public string WindowUid => "Main";
		public void SetVisible(bool on)
		{
			_selecter.SetVisible(on);
		}

		/// <summary>
		/// Uses activeSelf, unlike InteractableWindow, so an inactive parent does not make this
		/// window inactive.
		/// </summary>
		public bool IsActive => gameObject.activeSelf;

		public void Listen(Action onUpdate)
		{
			_updateState = onUpdate;
		}

		public void Unlisten()
		{
			_updateState = null;
		}

		public event Action _updateState;

		private void Awake()
		{
			_selecter = Instantiate(_selecterPref);
			_hudInterface = FindObjectOfType<UIHudInterface>().transform;
			_hudInterface.SetParent(transform);
			_controllerInterface = FindObjectOfType<UIHudController>().transform;
			_controllerInterface.SetParent(transform);
		}

		/// <summary>
		/// The selecter is reparented and sent to the last sibling before the null check, so this
		/// also happens when the call only cancels a pending selection.
		/// </summary>
		public void Select(ComponentData component, bool isMainScreen)
		{
			var parentForSelecter = isMainScreen ? _controllerInterface : _hudInterface;
			_selecter.transform.SetParent(parentForSelecter);
			_selecter.transform.SetAsLastSibling();

			if (_routine != null)
			{
				StopCoroutine(_routine);
			}

			if (component == null || component.Transform == null)
			{
				return;
			}

			_routine = StartCoroutine(SelectObject(component));
		}

		/// <summary>
		/// Waits one frame before selecting. For components without a custom highlight, the
		/// selecter is placed and then switched off and on, which reruns
		/// InteractableSelecter.OnEnable and recomputes its pointer side.
		/// </summary>
		private IEnumerator SelectObject(ComponentData component)
		{
			yield return null;
			if (!component.IComponent.IsCustomizedSelect)
			{
				_selecter.Select(component.Transform);
				yield return SetActive();
			}

			component.IComponent.IsSelected = true;
			component.IComponent.Select();

			_routine = null;
		}

		private IEnumerator SetActive()
		{
			_selecter.gameObject.SetActive(false);
			yield return null;
			_selecter.gameObject.SetActive(true);
		}

		/// <summary>
		/// Hides the shared selecter only for components that use it, then clears the component's
		/// own highlight and flag.
		/// </summary>
		public void Deselect(ComponentData component)
		{
			if (!component.IComponent.IsCustomizedSelect)
			{
				_selecter.Deselect();
			}

			component.IComponent.Deselect();
			component.IComponent.IsSelected = false;
		}

		/// <summary>
		/// While a WaitUpdate is pending, later requests are dropped rather than queued.
		/// </summary>
		public void UpdateState(Action update)
		{
			try
			{
				if (gameObject != null && gameObject.activeInHierarchy && _routineUpdate == null && update != null)
				{
					_routineUpdate = StartCoroutine(WaitUpdate(update));
				}
			}

			catch (Exception e)
			{
				Debug.LogErrorFormat("[{0}] UpdateState _ {2} {1}", GetType(), e.Message, e.StackTrace);
			}
		}

		private IEnumerator WaitUpdate(System.Action update)
		{
			yield return new WaitForEndOfFrame();
			if (update != null)
			{
				update();
			}

			_routineUpdate = null;
		}

		/// <summary>
		/// Disabling stops all coroutines; clearing the handle lets the next UpdateState start a
		/// new one.
		/// </summary>
		private void OnDisable()
		{
			_routineUpdate = null;
			StopAllCoroutines();
		}
	}
}
