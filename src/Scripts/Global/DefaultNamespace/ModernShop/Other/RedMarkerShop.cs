/*
 * Shows a badge: hidden for negative marks, an exclamation mark for 0, and the number itself for
 * positive marks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.ModernShop.Other
{
    public class RedMarkerShop : MonoBehaviour
    {
        [SerializeField] private Text _txt;

        public void Show(int mark)
        {
            gameObject.SetActive(mark >= 0);
            _txt.text = mark != 0 ? mark.ToString() : "!";
        }
    }
}
