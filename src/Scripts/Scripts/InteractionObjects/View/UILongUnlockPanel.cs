/*
 * Lock panel view that shows a picture, texts, an action button and an item container. Listen
 * binds the button, texts, icon and the container's click and drag callbacks. Set initializes the
 * container and attaches a fresh injected description component to every cell. RefreshDescription
 * later updates those components in place. SetButton toggles the button and a grey overlay
 * together.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using InteractableDescription.Views;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace InteractionObjects.LongUnlock
{
	public class UILongUnlockPanel : AbstractPanel
	{
		[SerializeField] private Image _image;
		[SerializeField] private Text _header;
		[SerializeField] private Text _descriprion;
		[SerializeField] private Text _buttonText;
		[SerializeField] private Image _grey;
		[SerializeField] private UISimpleButton _button;
		[SerializeField] private LockContainerDisplay _container;
		[Inject] private DiContainer _di;
		[Inject] private UIDragItem _dragItem;
		/// <summary>
		/// Holds the description components this panel added, so the next Set can destroy them
		/// before adding new ones.
		/// </summary>
		private List<ItemObjectFindDescription> _descriptions;

		public void Listen(Action onClick, LongUnlockData.TextKeys texts, Action<int, Containers.IStorage> onInventory,
			Action<int, Containers.IStorage> onInventoryDrag, string icon)
		{
			this._button.Listen(onClick);
			this._header.text = texts.Header;
			this._descriprion.text = texts.Description;
			this._buttonText.text = texts.Button;
			Other.UISupport.UISupport.SetSprite(this._image, icon);
			this._container.Listen(onInventory, onInventoryDrag, _dragItem);
		}

		/// <summary>
		/// The first call creates the list. Later calls destroy the previous components before
		/// attaching one new component per cell.
		/// </summary>
		public void Set(Containers.IStorage storage)
		{
			this._container.Initialize(storage);
			if (this._descriptions != null)
			{
				ClearDescriptions();
			}
			else
			{
				this._descriptions = new List<ItemObjectFindDescription>();
			}
			for (var i = 0; i < storage.Cells.Length; i++)
			{
				var description = this._container.Cells[i].gameObject.AddComponent<ItemObjectFindDescription>();
				this._descriptions.Add(description);
				this._di.Inject(description);
				description.SetItem(storage.Cells[i].Thing);
			}
		}

		/// <summary>
		/// The grey overlay is always the opposite of the button's enabled state.
		/// </summary>
		public void SetButton(bool enable)
		{
			this._button.enabled = enable;
			this._grey.enabled = !enable;
		}

		public override void Unlisten()
		{
			this._button.Unlisten();
			base.Unlisten();
		}

		public void RefreshDescription(Containers.IStorage storage)
		{
			// Skips when Set has not run yet, or when the storage's cell count differs from the
			// number of tracked components.
			if (this._descriptions == null || this._descriptions.Count != storage.Cells.Length)
			{
				return;
			}
			for (var i = 0; i < storage.Cells.Length; i++)
			{
				this._descriptions[i].SetItem(storage.Cells[i].Thing);
			}
		}

		public void Refresh()
		{
			this._container.Refresh();
		}

		private void ClearDescriptions()
		{
			for (var i = 0; i < this._descriptions.Count; i++)
			{
				// Object.Destroy takes effect at the end of the frame, but the list is cleared
				// right away.
				Destroy(this._descriptions[i]);
			}
			Resources.UnloadUnusedAssets();
			this._descriptions.Clear();
		}
	}
}
