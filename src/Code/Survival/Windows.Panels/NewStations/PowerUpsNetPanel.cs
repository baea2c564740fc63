/*
 * Shows one level step and its bonus change, using the injected LocalizationManager. Both level
 * labels use the localized Crafting.Level format, the second with currentLevel plus one, so 4
 * gives labels for 4 and 5; the bonus texts are shown exactly as passed.
 */
using Acme.Localization.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Windows.Panels.NewStations
{
	public class PowerUpsNetPanel : MonoBehaviour, IPowerUpPanel
	{
		[SerializeField] private Text _currentLevelText;
		[SerializeField] private Text _nextLevelText;
		[SerializeField] private Text _bonusBefore;
		[SerializeField] private Text _bonusAfter;
		
		[Inject] private LocalizationManager _localization;
		
		public void Initialize(string bonusBefore, string bonusAfter, int currentLevel)
		{
			_currentLevelText.text = string.Format(_localization.Get("Crafting.Level"), currentLevel);
			_nextLevelText.text = string.Format(_localization.Get("Crafting.Level"), currentLevel + 1);
			_bonusBefore.text = bonusBefore;
			_bonusAfter.text = bonusAfter;
		}
	}
}
