/*
 * Fills the before and after level labels and hands the bonus array to the nested BonusesPanel,
 * which blanks and refills its own rows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations
{
	public class BonusesPanelLight : MonoBehaviour
	{
		[SerializeField] private Text _levelBefore;
		[SerializeField] private Text _levelAfter;
		[SerializeField] private BonusesPanel _bonuses;
		
		public void Set(string levelBefore, string levelAfter, Bonus[] bonues)
		{
			_levelBefore.text = levelBefore;
			_levelAfter.text = levelAfter;
			_bonuses.SetBonuses(bonues);
		}
	}
}
