/*
 * Bank window showing one in-app purchase panel, uid RegularIAPs, found once in the constructor.
 * Show resets replace mode, marks the window open and attaches the panel, plus the health bar only
 * in the scene named Game. Hide marks the window closed and detaches the panel. Closing goes back
 * and then fires the buffered-item signal. Open does not show anything; it only stores a rubric
 * name in a static field of the shop manager.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Construct.Replace.Signals;
using DefaultNamespace.ModernShop;
using Savium;
using Savium.Save;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIView;
using Survival.Windows.Panels;
using Zenject;

namespace Survival.Windows
{
    public class BankManager : AbstractWindowManager, IRootWindow, IOpen<string>
    {
        private readonly UIBankView _view;
        private readonly OnBack _onBack;
        private readonly HealthManager _healthManager;
        private readonly AddBufferedItem _addBufferedItem;
        private readonly ReplaceSignals.Reset _replaceSignalsReset;
        private readonly IBank _iAPs;
        private readonly List<IBank> _panels;

        private bool _isPause;
        private bool _isOpen;

        public BankManager(UIBankView view, OnBack onBack, List<IBank> panels, HealthManager healthManager,
            ReplaceSignals.Reset replaceSignalsReset, AddBufferedItem addBufferedItem) : base(view)
        {
            // _panels must be assigned before Find reads it.
            _panels = panels;
            _healthManager = healthManager;
            _iAPs = Find("RegularIAPs");
            _view = view;
            _onBack = onBack;
            _replaceSignalsReset = replaceSignalsReset;
            _addBufferedItem = addBufferedItem;
        }

        /// <summary>
        /// Follows Show and Hide calls on this manager.
        /// </summary>
        public bool IsOpen => _isOpen;

        public override void Hide(System.Action onComplete)
        {
            _isOpen = false;
            _view.DetachPanel(_iAPs);
            base.Hide(onComplete);
        }

        public override void Show()
        {
            // Replace mode is reset before the bank opens.
            _replaceSignalsReset.Fire();
            _isOpen = true;
            _view.AttachMain(_iAPs);

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game")
            {
                _view.AttachTop(_healthManager);
            }

            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(Close);
            _iAPs.Listen();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _iAPs.Unlisten();
        }

        private void Close()
        {
            _onBack.Fire();
            _addBufferedItem.Fire();
        }

        /// <summary>
        /// Single requires exactly one panel with the uid, or it throws.
        /// </summary>
        private IBank Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        public void Open(string value)
        {
            ModernShopManager.NeedOpenRubric = value;
        }
    }
}
