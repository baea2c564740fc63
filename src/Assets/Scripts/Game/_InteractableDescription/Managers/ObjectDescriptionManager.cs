/*
 * Shows a simple titled description for a standard object by looking up the object's name in the
 * description base and localizing the entry's title and text keys. It fills the simple view
 * anchored at the object's transform, then binds that view back to the object for positioning.
 */
using Acme.Actions.Enums;
using Acme.Localization.Controllers;
using UnityEngine;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;

namespace InteractableDescription.Managers
{
	public class ObjectDescriptionManager : BaseDescriptionManager
	{
		private readonly DescriptionBase _db;
		private readonly LocalizationManager _localization;

		public ObjectDescriptionManager(
			DescriptionBase db,
			LocalizationManager localization
		)
		{
			_db = db;
			_localization = localization;
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.Standart;

		public override DescriptionType TypeDescription =>
			DescriptionType.Simple;

		public override void Show(
			BaseObjectDescription obj,
			BaseDescription description
		)
		{
			// The casts below require a SimpleDescription view and an object whose transform is a
			// RectTransform.
			Description type = _db.GetDescription(obj.Name);

			string title = _localization.Get(type.TitleKey);

			string text = _localization.Get(type.TextKey);

			((SimpleDescription) description).Init(title, text, (RectTransform) obj.transform);
			obj.Init(description.transform, description.Draw);
		}
	}
}
