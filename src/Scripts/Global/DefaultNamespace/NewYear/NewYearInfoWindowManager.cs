/*
 * Controls the New Year info popup. Open stores which section to show, Show passes that stored
 * index to the view, and both view callbacks close the popup by firing the back signal. Until Open
 * is called the index stays 0, which under the view's 1-based numbering shows no section.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;

namespace DefaultNamespace.NewYear.InfoPop
{
    public class NewYearInfoWindowManager : AbstractWindowManager, IPopUp, IOpen<int>
    {
        private readonly NewYearInfoWindowView _view;
        private readonly OnBack _onBack;

        private int _index;

        public NewYearInfoWindowManager(NewYearInfoWindowView view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Show()
        {
            base.Show();
            _view.SetInfo(_index);
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        public void Open(int value)
        {
            _index = value;
        }
    }
}
