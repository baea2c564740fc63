/*
 * Video-for-dublons popup that adds nothing to the purchase popup it inherits.
 */
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Things.Models;
using UnityEngine;

namespace Survival.Views.UIView {
  public class UIVideoForDublons : UIItemsPurchasePopup {
    #region Public API

    

    #endregion
  }
}
