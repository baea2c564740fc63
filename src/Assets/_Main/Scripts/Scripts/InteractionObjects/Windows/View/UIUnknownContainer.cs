/*
 * Exchange panel view. Set fills the required-items display and gives every cell an injected
 * description component. Listen picks the button label and the required-description text,
 * depending on whether a button key was given. RefreshRequired forwards per-row name and color to
 * the display.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Localization.Components;
using Containers;
using Containers.Models;
using DropContainers01.Panels;
using InteractableDescription.Views;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using DefaultNamespace;
using ModestTree;

namespace InteractionObjects.Windows.View
{
	public class UIUnknownContainer: AbstractPanel
	{
		[SerializeField] private Text _header;
		[SerializeField] private UIDropContainerDisplay _required;
		[SerializeField] private TextLocalization _description;
		[SerializeField] private TextLocalization _descriptionRequired;
		[SerializeField] private TextLocalization _button;
		[SerializeField] private UISimpleButton _onTakeAll;
		
		[Inject] private DiContainer _di;
		[Inject] private AdvertiseShow _advertise;

		public void Set(IStorage required)
		{
			Set(required, this._required);
		}

		/// <summary>
		/// Initializes the display first so its cells exist, then walks the storage cells by index
		/// into container.Cells. The display needs at least as many cells as the storage.
		/// </summary>
		private void Set(IStorage storage, UIDropContainerDisplay container)
		{
			container.Initialize(storage);
			for (int i = 0; i < storage.Cells.Length; i++)
			{
				var cell = container.Cells[i];
				var description = cell.gameObject.GetComponent<ItemObjectFindDescription>();
				// Reuses an existing description component on repeated Set calls. A new one is
				// added and injected only once per cell object.
				if (description == null)
				{
					description = cell.gameObject.AddComponent<ItemObjectFindDescription>();
					_di.Inject(description);
				}
				description.SetItem(storage.Cells[i].Thing);
			}
		}

		public override void Unlisten()
		{
			_onTakeAll.Unlisten();
		}

		/// <summary>
		/// A non-empty button key takes its label from the "Buttons" table and uses description 4.
		/// An empty key falls back to "Chest.CollectAll" and the plain description.
		/// </summary>
		public void Listen(
			string header,
			string description,
			Action onTakeAll,
			string button = "")
		{
			bool isWithButton = !button.IsEmpty();
			if (isWithButton)
			{
				_button.Set("Buttons", button);
				_descriptionRequired.Set("Interface", "ContainerOpened.Description4");
			}
			else
			{
				_button.Set("Station", "Chest.CollectAll");
				_descriptionRequired.Set("Interface", "ContainerOpened.Description");
			}
			this._onTakeAll.Listen(onTakeAll);
			this._header.text = header;
			// The description argument is used as the first localization argument, with
			// "Description" as the key.
			this._description.Set(description, "Description");
		}

		public void RefreshRequired(int number, Cell cell, string name, Color color)
		{
			_required.Refresh(number, cell, name, color);
		}
	}
}
