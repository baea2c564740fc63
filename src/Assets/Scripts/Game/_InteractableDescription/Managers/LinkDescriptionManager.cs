/*
 * Handles description objects of the link type, whose names are dot-separated strings. Show does
 * nothing while the game is paused, as last reported by the pause signal; otherwise it splits the
 * object's name on dots, dropping empty parts, and takes the first part as the key. The helpers
 * open the station panel whose station matches a string, fill a link description with localized
 * name and description text for a key, and open crafting with an optional target taken from the
 * second name part.
 */
using System;
using Acme.Gui;
using Acme.Localization.Controllers;
using UnityEngine;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using Quests;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using Survival.Widgets.UI.Parent;
using Survival.Windows.Panels;
using Zenject;
using Acme.Gui.Signals;

namespace InteractableDescription.Managers
{
	public class LinkDescriptionManager : BaseDescriptionManager
	{
		private readonly LocalizationManager _localization;
		private readonly HudControlsManager _hudControlsManager;
		private readonly OpenStation _openStation;

		/// <summary>
		/// Mirrors the last value sent by the pause signal; it starts false.
		/// </summary>
		private bool _isPause;

		public LinkDescriptionManager(
			LocalizationManager localization,
			HudControlsManager controlsTransition,
			OpenStation openStation,
			Pause pause
		)
		{
			_localization = localization;
			_hudControlsManager = controlsTransition;
			_openStation = openStation;

			pause.Listen(OnPause);
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.Link;

		public override DescriptionType TypeDescription => DescriptionType.Link;

		public override void Show(
			BaseObjectDescription obj,
			BaseDescription description
		)
		{
			if (_isPause)
			{
				return;
			}

			// For example "Axe.Craft" splits into "Axe" and "Craft"; a name made only of dots
			// gives an empty array, and reading split[0] then throws.
			string[] split = obj.Name.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries);

			string key = split[0];
		}

		private void ShowStationReciept(
			string data
		)
		{
			// Searches the active station components in the scene and fires the open signal for
			// the first whose station equals the data; if none matches, nothing happens.
			UIStationComponent[] components = UnityEngine.Object.FindObjectsOfType<UIStationComponent>();

			foreach (UIStationComponent component in components)
			{
				if (component.Station.Equals(data))
				{
					_openStation.Fire(component);
					return;
				}
			}
		}

		private void ShowItemDescription(
			string key,
			BaseObjectDescription obj,
			BaseDescription description
		)
		{
			string title = _localization.Get(key, "Name");

			string text = _localization.Get(key, "Description");

			((LinkDescription) description)
				.Init(title, text, obj.transform);

			obj.Init(description.transform, description.Draw);
		}

		private void ShowItemInCraft(
			string[] data
		)
		{
			string target = string.Empty;

			// The second name part becomes the crafting target only once the tutorial is done and
			// a second part exists; otherwise crafting opens with an empty target.
			if (EventQuestStarter.TutorialDone && data.Length != 1)
			{
				target = data[1];
			}

			_hudControlsManager.OnCrafting(target);
		}

		private void OnPause(bool onPause)
		{
			_isPause = onPause;
		}
	}
}
