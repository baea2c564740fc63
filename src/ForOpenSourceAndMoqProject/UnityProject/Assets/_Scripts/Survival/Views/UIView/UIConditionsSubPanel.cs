/*
 * Fills fixed icon and count slots from a list of quest conditions.
 */
using System;
using System.Collections.Generic;
using Other.UISupport;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Prefabs.Ui.UI_New.Quests
{
	public class UIConditionsSubPanel : MonoBehaviour
	{
		[SerializeField] private Image[] _icons;
		[SerializeField] private Text[] _counts;

		public void Set(List<QuestsNewManager.Condition> conditions)
		{
			// The loop runs over the icon slots, so extra conditions beyond the slot count are not
			// shown; it also expects _counts to have at least as many entries as _icons.
			for (var i = 0; i < _icons.Length; i++)
			{
				// Slots with no matching condition are hidden.
				var shown = i < conditions.Count;
				_icons[i].gameObject.SetActive(shown);
				_counts[i].gameObject.SetActive(shown);
				if (!shown)
					continue;
				_icons[i].SetSprite(conditions[i].Icon);
				// The count is capped at the max, so 7 of 5 shows "5/5" and 2 of 5 shows "2/5".
				_counts[i].text = Math.Min(conditions[i].Count, conditions[i].Max) + "/" + conditions[i].Max;
			}
		}
	}
}
