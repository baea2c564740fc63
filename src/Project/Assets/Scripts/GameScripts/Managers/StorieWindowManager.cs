/*
 * Shows a story step by step. Open loads the story by uid and starts at step 0, each next press
 * moves one step on, and the back button fires OnBack. Each refresh looks up the localized header
 * and text for the step's uid and tells the view whether this is the last step.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Stories01.Models;
using Stories01.ScriptableObjects;
using Stories01.Views;

namespace Stories01.Managers
{
    public class StorieWindowManager : AbstractWindowManager, IOpen<string>
    {
        private readonly StorieWindowView _view;
        private readonly Stories _stories;
        private readonly LocalizationManager _localization;
        private readonly OnBack _onBack;

        private Storie _storie;
        private int _step;

        public StorieWindowManager(StorieWindowView view, Stories stories, LocalizationManager localization, OnBack onBack) : base(view)
        {
            _view = view;
            _stories = stories;
            _localization = localization;
            _onBack = onBack;
        }

        public void Open(string uid)
        {
            _storie = _stories.GetStorie(uid);
            // Reopening always restarts from the first step.
            _step = 0;
            Refresh();
        }

        public override void Listen()
        {
            _view.Listen(OnNext, _onBack.Fire);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnNext()
        {
            _step++;
            Refresh();
        }

        private void Refresh()
        {
            // Open must run before any next press, because _storie is only set there.
            var step = _storie.Steps[_step];
            // The last flag is true when _step equals Steps.Length - 1; for example, three steps
            // give true at step 2.
            _view.Refresh(_localization.Get("Story.Header", step.Uid), _localization.Get("Story.Text", step.Uid), step.Icon,
                _step == _storie.Steps.Length - 1);
        }
    }
}
