/*
 * Base view of the need-more popup. It shows the slot counter, switches between offering an
 * upgrade and plain dismissal, and chooses one of two localized descriptions. Listen routes the
 * close, cancel and OK buttons to the given handlers, and Unlisten detaches all three.
 */
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Controllers.Windows.NeedMore
{
    public class NeedMoreProcessesView : SlidingWindowPrefab, IPopUp
    {	
        [SerializeField] protected UISimpleButton _close;
        [SerializeField] protected UISimpleButton _cancel;
        [SerializeField] protected UISimpleButton _ok;
        [SerializeField] private Text _noProcesses;
        [SerializeField] private Text _counts;
        [SerializeField] private Text _question;

        [Inject] private LocalizationManager _localization;

        public void SetParameters(int count, int max)
        {
            _counts.text = count + "/" + max;
        }

        /// <summary>
        /// When show is false, the OK button is hidden and cancel becomes the only way out, so it
        /// is relabelled OK and the question text switches to the MaxMax entry.
        /// </summary>
        public void ShowUpButton(bool show)
        {
            _ok.gameObject.SetActive(show);
            if (show)
            {
                // The localized cancel label is upper-cased. The fallback label is a literal OK.
                _cancel.GetComponentInChildren<Text>().text = _localization.Get("Buttons", "Cancel").ToUpper();
                _question.text = _localization.Get("ProcessesWindow", "Question");
            }
            else
            {
                _cancel.GetComponentInChildren<Text>().text = "OK";
                _question.text = _localization.Get("ProcessesWindow", "MaxMax");
            }
        }

        public void ShowNoProcessesText(bool show, int current)
        {
            // With show false, the Description2 text gets the number appended after a space; for
            // example, a current value of 3 gives the text followed by " 3".
            _noProcesses.text = show 
                ? _localization.Get("ProcessesWindow", "Description")
                : _localization.Get("ProcessesWindow", "Description2");

            if (!show)
            {
                _noProcesses.text = _noProcesses.text + " " + current;
            }
        }

        public void Listen(System.Action onClose, System.Action onCancel, System.Action onOk)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }
    }
}
