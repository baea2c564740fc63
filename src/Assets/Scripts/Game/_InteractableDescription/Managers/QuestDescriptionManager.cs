/*
 * Fills a quest description view with the localized title and text of the quest named by the
 * object, plus one line of progress per quest step. Step widgets in the view are matched by
 * position to the quest's recorded step progress, and widgets beyond the recorded steps are
 * hidden. The view receives the object's hide callback, so closing it marks the object hidden, and
 * the view is then bound back to the object.
 */
using Acme.Actions.Enums;
using Acme.Helpers;
using Acme.Localization.Controllers;
using UnityEngine;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using Quests;

namespace InteractableDescription.Managers
{
	public class QuestDescriptionManager : BaseDescriptionManager
	{
		private readonly DescriptionBase _db;
		private readonly LocalizationManager _localization;
		private readonly QuestManager _questManager;

		public QuestDescriptionManager(
			DescriptionBase db,
			LocalizationManager localization,
			QuestManager questManager
		)
		{
			_db = db;
			_localization = localization;
			_questManager = questManager;
		}

		public override ObjectDescriptionType Type => ObjectDescriptionType.Quest;

		public override DescriptionType TypeDescription => DescriptionType.Quest;

		public override void Show(
			BaseObjectDescription obj,
			BaseDescription description
		)
		{
			QuestDescription view = (QuestDescription) description;

			string title = _localization.Get("Quest.Name", obj.Name);

			string text = _localization.Get("Quest.Description", obj.Name);

			QuestProgress progress = _questManager.GetQuestProgress(obj.Name);

			int index = 0;
			foreach (Views.Helpers.QuestStep step in view.Steps)
			{
				// With two recorded steps, widget index 2 gives 3 > 2 and is deactivated; continue
				// skips index++, so every later widget is deactivated too.
				if (index + 1 > progress.Steps.Length)
				{
					step.Deactivate();

					continue;
				}

				StepProgress data = progress.Steps[index];

				step.Activate();

				// Step texts are looked up under names such as "Camp.Step1", numbered from one.
				Description type = _db.GetDescription(string.Format("{0}.Step{1}", obj.Name, index + 1));

				string format = _localization.Get(type.TitleKey);
				// A title ending in '#' marks a step shown without a counter, so "Find the camp#"
				// becomes "Find the camp"; other titles get the counter appended, giving for
				// example "Wood 3/5".
				if (format.EndsWith("#"))
				{
					format = format.TrimEnd('#');
					step.Set(format, data.IsFinish);
				}
				else
				{
					step.Set(string.Format("{0} {1}/{2}", format, data.Now, data.Need), data.IsFinish);
				}

				index++;
			}

			view.Init(title, text, (RectTransform) obj.transform, obj.OnHide);
			obj.Init(description.transform, description.Draw);
		}
	}
}
