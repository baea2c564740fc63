/*
 * Writes Bonus entries into a fixed row of Text labels, blanking every label before each fill so
 * rows from an earlier, longer list never linger.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations
{
	public class BonusesPanel : MonoBehaviour
	{
		[SerializeField] private Text[] _bonuses;
		
		public void Reset()
		{
			Clear();
			SetBonus(0, Bonus.Clear);
		}
		
		public void SetBonuses(Bonus[] bonuses)
		{
			Clear();
			
			// Bonus i goes to label i, so the array must not be longer than _bonuses.
			for (var i = 0; i < bonuses.Length; i++)
			{
				SetBonus(i, bonuses[i]);
			}
		}
		
		private void SetBonus(int index, Bonus bonus)
		{
			_bonuses[index].text = $"{bonus.Name} <color=#71D316FF>+ {bonus.Count}%</color>";
		}
		
		private void Clear()
		{
			for (var i = 0; i < _bonuses.Length; i++)
			{
				_bonuses[i].text = string.Empty;
			}
		}
	}
}
