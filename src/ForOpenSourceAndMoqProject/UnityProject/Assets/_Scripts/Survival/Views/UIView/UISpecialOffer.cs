using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Prefabs.Ui.Upgradable_objects;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIView {
    /// <summary>
    /// Holds the fields of a special-offer view: close and buy buttons, an offer cost label, a
    /// money label, and arrays of item images, item texts and amount texts. It also holds injected
    /// localization, data service and analytics references. No methods are declared, so nothing
    /// here reads or fills these fields.
    /// </summary>
    public class UISpecialOffer {
        #region Fields
        
        
        [Header("Кнопки")]
        [SerializeField]
        private UISimpleButton _closeButton;
        
        [SerializeField]
        private UISimpleButton _buyButton;
        
        [Inject]
        private LocalizationManager _localization;
        
        [Inject]
        private IDataService _dataService;
        
        [Inject]
        private Garmerix.AnalyticsRaft _analyticsRaft;

        #endregion
        
        #region Consts

        private const string AB_TEST_SAVEKEY = "abtest.button.specialoffer";
        #endregion

        [SerializeField]
        private Text _realMoneyCost;

        [Header("То что даем")]
        [SerializeField]
        private Text _moneyInOffer;
  
        [SerializeField]
        private Image[] _itemImages;

        [SerializeField]
        private Text[] _itemTexts;

        [SerializeField]
        private Text[] _amountTexts;
    }
}
