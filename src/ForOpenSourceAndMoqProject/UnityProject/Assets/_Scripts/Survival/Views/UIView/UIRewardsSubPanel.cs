/*
 * Shows quest rewards in a fixed set of slots, one reward per slot, in order.
 */
using System.Collections.Generic;
using Survival.Windows.Panels;
using UnityEngine;

namespace Prefabs.Ui.UI_New.Quests
{
	public class UIRewardsSubPanel : MonoBehaviour
	{
		[SerializeField] private UIUpgradableResultSlot[] _slots;

		public void Set(List<QuestsNewManager.Reward> rewards)
		{
			for (var i = 0; i < _slots.Length; i++)
			{
				// Slots past the reward count are hidden, and rewards beyond the slot count are
				// not shown.
				_slots[i].gameObject.SetActive(i < rewards.Count);
				if (i < rewards.Count)
					_slots[i].Set(rewards[i].Cell.Thing, rewards[i].Cell.Quantity, true);
			}
		}
	}
}
