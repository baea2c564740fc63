/*
 * An alert popup that adds one more text field for an attention line.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIAlertAttentionPopup : UIAlertPopup
    {
        [SerializeField] private Text _attention;

        public void Refresh(string title, string attention, string content)
        {
            // The base popup fills in the header and content; the attention line is set
            // separately.
            Refresh(title, content);
            _attention.text = attention;
        }
    }
}
