/*
 * Manages the cross-promo window. Open launches the view's URL and then fires OnBack, while close
 * only fires OnBack, so the window is left either way.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;

namespace Plugins.Extensions.CrossPromoModule.CrossPromoWindow
{
    public class CrossPromoWindowManager : AbstractWindowManager, IPopUp
    {
        private readonly CrossPromoWindowView _view;
        private readonly OnBack _onBack;

        public CrossPromoWindowManager(CrossPromoWindowView view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOpen);
        }

        private void OnOpen()
        {
            Application.OpenURL(_view.Url);
            _onBack.Fire();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
