/*
 * View for the no-boat pop-up. It shows an upper-cased description and moves itself between the
 * HUD interface and the HUD controller as parent, as NoBoatWindowManager requests on close and on
 * listen.
 */
using System;
using Acme.Gui;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Islands.View.Windows.View
{
    public class NoBoatWindow : UIPopupWindow1Button
    {
        [SerializeField] private Text _description;

        public void SetTextDescription(string text)
        {
            _description.text = text.ToUpper();
        }
        public void SetNormalTransform()
        {
            transform.parent = FindObjectOfType<UIHudInterface>().transform;
        }
        public void SetPopupTransofrm()
        {
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }
    }
}
