/*
 * Update-announcement window: Set fills the version, header and body, and Listen wires the close
 * and more buttons, also registering the close action with the base window.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    public class UIUpdatesAnnounceView : AbstractWindowPrefab
    {
        [SerializeField] private Text _version;
        [SerializeField] private Text _header;
        [SerializeField] private TMP_Text _text;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _more;

        public void Listen(Action onBack, Action onMore)
        {
            _more.Listen(onMore);
            _close.Listen(onBack);
            ListenClose(onBack);
        }

        public override void Unlisten()
        {
            _more.Unlisten();
            _close.Unlisten();
        }

        public void Set(string version, string header, string text)
        {
            // The version argument is a format string whose {0} receives Application.version, so a
            // template "Version {0}" shows the running build's version.
            _version.text = string.Format(version, Application.version);
            _header.text = header;
            _text.text = text;
        }
    }
}
