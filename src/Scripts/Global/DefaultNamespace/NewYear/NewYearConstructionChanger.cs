/*
 * Switches an object between its ordinary and New Year versions once, in Awake, using the static
 * NewYearWindowManager.NewYearSkin flag. Either version may be left unassigned and is then
 * skipped; later changes to the flag are not picked up.
 */
using UnityEngine;

namespace DefaultNamespace.NewYear
{
    public class NewYearConstructionChanger : MonoBehaviour
    {
        [SerializeField] private GameObject _ordinary;
        [SerializeField] private GameObject _newYear;

        private bool _isNewYearSkin;

        private void Awake()
        {
            ChangeSkin();
        }

        private void ChangeSkin()
        {
            _isNewYearSkin = NewYearWindowManager.NewYearSkin;
            if (_ordinary != null)
            {
                _ordinary.SetActive(!_isNewYearSkin);
            }
            if (_newYear != null)
            {
                _newYear.SetActive(_isNewYearSkin);
            }
        }
    }
}
