/*
 * Window that records acceptance of an updated privacy notice. Accepting stores the
 * "IsPermissionShow" flag as true in the data service and then goes back.
 */
namespace Survival.Windows
{
    using Acme.Gui.Abstractions;
    using Acme.Cloud.DataService.Interfaces;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Survival.Views.UIView;
    public class PrivacyUpdateManager : AbstractWindowManager
    {
        private readonly UIPrivacyUpdateView _view;
        private readonly OnBack _onBack;
        private readonly IDataService _dataService;

        private const string Link = "https://game.example/privacy-policy/";

        public PrivacyUpdateManager(UIPrivacyUpdateView view, OnBack onBack, IDataService dataService) : base(view)
        {
            _view = view;
            _dataService = dataService;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnAccept, OnMore);
        }

        private void OnAccept()
        {
            // The flag is written before going back, so the acceptance is stored before the window
            // closes.
            _dataService.SetBool("IsPermissionShow", true);
            _onBack.Fire();
        }

        private void OnMore()
        {
        }
    }
}
