/*
 * A yes/no purchase confirmation popup. Open stores the caller's OnYes action and shows the value.
 * Yes fires back and then runs the stored action; No only fires back.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;

namespace Survival.Windows
{
    public class ItemsPurchasePopupManager : AbstractWindowManager, IOpen<ItemsPurchasePopupManager.Data>, IPopUp
    {
        private readonly Survival.Views.UIView.UIItemsPurchasePopup _view;
        private readonly OnBack _onBack;
        private System.Action _onYes;
        public ItemsPurchasePopupManager(Survival.Views.UIView.UIItemsPurchasePopup view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnYes, OnNo);
        }

        public void Open(Data data)
        {
            // _onYes is set only here, so Open must run before the Yes button can do anything.
            _onYes = data.OnYes;
            _view.Refresh(data.Value);
        }
        private void OnYes()
        {
            // The back signal fires before the caller's action runs.
            _onBack.Fire();
            _onYes.Invoke();
        }

        private void OnNo()
        {
            _onBack.Fire();
        }

        public class Data
        {
            public int Value;
            /// <summary>
            /// Defaults to a no-op, so callers that set only Value get nothing on Yes.
            /// </summary>
            public System.Action OnYes = () => { };
        }
    }
}
