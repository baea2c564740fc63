/*
 * Forwards per-slot state to a fixed, serialized array of bonfire progress slots, addressed by
 * index. Listen turns the four per-slot button callbacks into handlers that receive the slot's
 * index, and Unlisten removes them from every slot. The indexed setters expect 0 <= index < slot
 * count.
 */
using System;
using UnityEngine;
using Things.Models;

namespace Survival.Widgets
{
	public class UIBonfireProgressContainerDisplay : MonoBehaviour
	{
		#region Fields

		[SerializeField] private UIBonfireProgressSlot[] _slots;

		#endregion

		#region Public Methods

		public void SetCostBuyCells(int buyCost, bool firstBuy)
		{
			foreach (var slot in _slots)
			{
				slot.SetCostBuy(buyCost, firstBuy);
			}
		}

		public void SetCostSpeedUp(int index, int cost)
		{
			_slots[index].SetCostSpeedup(cost);
		}

		public void SetDublonIcon(bool cond)
		{
			foreach (var slot in _slots)
			{
				slot.SetDublonIcon(cond);
			}
		}

		public void SetSlot(int index, int condition)
		{
			_slots[index].SetState(condition);
		}

		public void SetItem(int index, Item sprite, int count, string buttonText)
		{
			// A null item or a missing slot leaves the slot unchanged.
			if (sprite == null || _slots[index] == null)
			{
				return;
			}

			_slots[index].SetItem(sprite, buttonText, count);
		}

		public void ResetItem(int index)
		{
			_slots[index].ResetItem();
		}

		public void SetTimer(int index, int time)
		{
			_slots[index].SetTimer(time);
		}

		public void Listen(Action<int> onBuy, Action<int> onTake, Action<int> onSpeedUp, Action<int> onFirstBuy)
		{
			for (int i = 0; i < _slots.Length; i++)
			{
				int j = i;
				// j copies i so that each lambda reports its own slot index; capturing i itself
				// would make every handler see the final loop value, _slots.Length.
				_slots[i].Listen(() => {onBuy.Invoke(j); }, () => {onTake.Invoke(j); }, () => {onSpeedUp.Invoke(j); }, () => {onFirstBuy.Invoke(j); } );
			}
		}

		public void Unlisten()
		{
			foreach (var slot in _slots)
			{
				slot.Unlisten();
			}
		}

		public void SetBlink(int index, bool cond)
		{
			_slots[index].SetBlink(cond);
		}

		public void ShowHint(int index, string text, string icon)
		{
			_slots[index].ShowHint(text, icon);
		}

		public void Activate(int index, bool cond)
		{
			_slots[index].gameObject.SetActive(cond);
		}

		#endregion
	}
}
