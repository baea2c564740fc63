/*
 * Adds study-state images, a dimmed look and red and green marker toggles to an upgradable recipe
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
	public class UICraftRecipeStudiedSlot : UIRecipeUpgradableSlot
	{
		#region Fields

        [SerializeField] private Image _studying;
        [SerializeField] private Image _availableForStudy;

        [SerializeField] private GameObject _redMarker;
        [SerializeField] private GameObject _greenMarker;

		#endregion

		#region Public Methods

		/// <summary>
		/// The available-for-study image shows only when the recipe is available and not being
		/// studied; isHide sets the inherited _alpha group to half opacity.
		/// </summary>
		public void Set(bool isNotAvailable, bool studying, bool isHide)
		{
			_availableForStudy.gameObject.SetActive(!isNotAvailable && !studying);
			_studying.gameObject.SetActive(studying);
			_alpha.alpha = isHide ? 0.5f : 1f;
		}

        public void ShowRedMarker(bool show)
        {
            _redMarker.SetActive(show);
        }

        public void ShowGreenMarker(bool show)
        {
            _greenMarker.SetActive(show);
        }
		#endregion
	}
}
