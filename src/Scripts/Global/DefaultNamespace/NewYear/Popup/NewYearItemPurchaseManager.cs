/*
 * Popup that offers event item packs. Open fills the cells, picks the Android or other button pack
 * with its prices, and stores the caller's button callback. Pressing a pack button closes the
 * popup through the back signal and then passes the button index to that callback, while the close
 * button only goes back.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Things.Models;

namespace DefaultNamespace.NewYear.Popup
{
    public class NewYearItemPurchaseManager : AbstractWindowManager, IOpen<NewYearItemPurchaseManager.Data>, IPopUp
    {
        public class Data
        {
            public string[] Costs;
            public List<Ingredient> Items;
            public bool Android;
            public Action<int> OnButtons;
        }

        private readonly NewYearItemPurchaseView _view;
        private readonly OnBack _onBack;

        private Action<int> _onButtons;

        public NewYearItemPurchaseManager(NewYearItemPurchaseView view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnButton, OnClose);
        }

        private void OnButton(int index)
        {
            _onBack.Fire();
            // Null-safe, so a Data without OnButtons only closes the popup.
            _onButtons?.Invoke(index);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void Open(Data data)
        {
            _view.SetCells(data.Items);
            _view.ShowButtonsPack(data.Android);
            _view.SetButtonCosts(data.Costs, data.Android);
            _onButtons = data.OnButtons;
        }
    }
}
