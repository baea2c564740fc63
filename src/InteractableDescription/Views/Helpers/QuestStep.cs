/*
 * Shows one quest step as a text label next to a toggle whose on state mirrors whether the step is
 * done.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace InteractableDescription.Views.Helpers
{
    public class QuestStep : MonoBehaviour
    {
        [SerializeField] private Toggle   _toggle;
        [SerializeField] private TMP_Text _text;

        public void Set(string text, bool done)
        {
            _toggle.isOn = done;
            _text.text = text;
        }
    }
}
