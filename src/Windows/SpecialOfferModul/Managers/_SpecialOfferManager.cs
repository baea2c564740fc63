/*
 * Declares a special-offer window manager: a constant offer uid, references to the view, market,
 * advertising, dublon, inventory, analytics and interface services, and a nested Transitions
 * helper that opens the purchase-done popup.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using Garmerix;
using Containers.Controllers;
using DefaultNamespace;
using Dublons.Signals;
using Survival.Signals;
using Survival.SpecialOfferModul;
using Survival.Views.UIView;
using InteractableInterface.Signals;
using Other;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class SpecialOfferManager
    {
        private const string UID_SPECIAL_OFFER = "special_offer";
        private readonly UISpecialOffer _view;

        private readonly OnBack _onBack;
        private readonly IAPsDataBase _iaPsDataBase;
        private readonly Items _items;
        private readonly MarketController _marketController;
        private readonly Transitions _transitions;
        private readonly AdvertiseShow _advertise;

        private readonly DublonSignals _dublonSignals;
        private readonly AddItem _addItem;
        private readonly StackContainer _container;
        private readonly InventoryNext _inventoryNext;


        private readonly AnalyticsRaft _analyticsRaft;
        private readonly SpecialOfferStarter _specialOfferStarter;
        private readonly Loading _loading;
        private readonly SpecialOfferIconManager _specialOfferIconManager;
        private readonly UpdateInterfaceTree _updateInterface;

        public SpecialOfferManager()
        {
            
        }

        /// <summary>
        /// Built from the window controller; PurchaseDone opens the purchase-done popup for a given
        /// goods item, in the same shape as the bank panel's helper.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PurchaseDonePopupManager, Goods> PurchaseDone;

            public Transitions(WindowsController window)
            {
                PurchaseDone = window.Window<PurchaseDonePopupManager, Goods>();
            }
        }

        
    }
}
