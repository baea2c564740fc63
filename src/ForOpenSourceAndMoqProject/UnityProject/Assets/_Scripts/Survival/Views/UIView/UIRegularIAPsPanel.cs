/*
 * Builds a shop panel of regular in-app purchase cells plus one video cell, all created through
 * the Zenject container under one container transform. SetRecipes hides and unbinds the cells from
 * earlier calls, then activates one cell per good in order and marks two fixed positions as
 * special offers. Cell clicks go through private handlers to the callbacks stored by Listen, which
 * Unlisten clears. Application pause and focus changes are forwarded as a paused flag.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Acme.Market;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIView {
  public class UIRegularIAPsPanel : AbstractPanel {
    #region Fields

    [SerializeField]
    private UIRegularIAPCell _iapPrefab;

    [SerializeField]
    private UIVideoCell _videoPrefab;
    [SerializeField] 
    private Transform _iapContainer;

    [Inject]
    private readonly LocalizationManager _localization;

    [Inject]
    private readonly DiContainer _container;

    [Inject]
    private readonly MarketController _marketController;
    public UIVideoCell VideoCell;

    /// <summary>
    /// Cells persist across SetRecipes calls and the list only grows; index i shows goodList[i].
    /// </summary>
    private List<UIRegularIAPCell> _iaps = new List<UIRegularIAPCell>();
    private Action<Goods> _onBuy;
    private Action _onVideo;
    private Action<bool> _onPause;

    #endregion

    #region Public API
    public void Listen(Action<Goods> onBuy, Action onVideo, Action<bool> onPause) {
      _onBuy = onBuy;
      _onVideo = onVideo;
      _onPause = onPause;
    }

    public override void Unlisten() {
      _onBuy = null;
      _onVideo = null;
      _onPause = null;
    }
    public void SetRecipes(List<Goods> goodList, List<IAPItem> iapItemList) {
      foreach (var iap in _iaps) {
        iap.Unlisten();
        iap.gameObject.SetActive(false);
      }

      // The video reward is the first reward amount of the item whose uid contains coins_video, so
      // that item must exist and have at least one reward.
      var videoItem = iapItemList.Find(x => x.Uid.Contains("coins_video"));
      CreateVideoCell(videoItem.Rewards[0].Amount);
      for (int i = 0; i < goodList.Count; i++) {
        // A cell is created only when the list is shorter than the goods. For example, 8 goods
        // after an earlier call with 5 creates cells 5 to 7 and reuses cells 0 to 4.
        if (_iaps.Count <= i) {
          CreateIap(goodList[i]);
        }

        var item = iapItemList.Find(item1 => item1.Uid == goodList[i].Uid);
        InitIap(_iaps[i], item, goodList[i]);
        // The special flag is reset on every active cell before the two fixed highlights are
        // applied.
        _iaps[i].SetSpecial(false, SpecialOffer.OfferType.None);
      }
      // Cells 3 and 6 become the best-seller and best-cost offers, so at least seven goods must
      // have been passed by this point.
      _iaps[3].SetSpecial(true, SpecialOffer.OfferType.BestSeller);
      _iaps[6].SetSpecial(true, SpecialOffer.OfferType.BestCost);
    }

    #endregion

    private void OnBuyButton(Goods good) {
      if (_onBuy != null) {
        _onBuy(good);
      }
    }
    
    private void CreateIap(Goods good) {
      // Instantiating through the container lets Zenject inject the new cell.
      UIRegularIAPCell elementView = _container.InstantiatePrefab(_iapPrefab).GetComponent<UIRegularIAPCell>();
      elementView.transform.SetParent(_iapContainer, false);
      _iaps.Add(elementView);
    }
    
    private void InitIap(UIRegularIAPCell cell, IAPItem item, Goods good) {
      cell.gameObject.SetActive(true);
      cell.Listen(OnBuyButton, good);
    }
    
    /// <summary>
    /// Unlike the IAP cells, the single video cell is created once and then rebound with the new
    /// reward on each call.
    /// </summary>
    private void CreateVideoCell(int reward) {
      if (VideoCell == null) {
        UIVideoCell elementView = _container.InstantiatePrefab(_videoPrefab).GetComponent<UIVideoCell>();
        VideoCell = elementView;
        VideoCell.transform.SetParent(_iapContainer, false);
      }

      VideoCell.gameObject.SetActive(true);
      VideoCell.Listen(OnVideoClick, reward);
    }
    
    private void OnVideoClick() {
      if (_onVideo !=null) {
        _onVideo();
      }
    }
    
    private void OnApplicationPause(bool pauseStatus) {
      if (_onPause == null) return;
      _onPause(pauseStatus);
    }
    /// <summary>
    /// Losing focus is reported the same way as pausing, so hasFocus false sends true.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus) {
      if (_onPause == null) return;
      _onPause(!hasFocus);
    }
  }
}
