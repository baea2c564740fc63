/*
 * Root window that hosts the "QuestsNew" panel, chosen from the injected panel list at
 * construction. Show attaches that panel as the main content and, in the "Game" scene, attaches
 * the health manager at the top; Hide detaches the quest panel. Closing goes back, fires
 * AddBufferedItem and then runs an optional callback. Open stores that callback and publishes
 * which quest to open through the static QuestsNewManager.OpenQuest.
 */
namespace Survival.Windows
{
    using System.Collections.Generic;
    using System.Linq;
    using Acme.Gui.Abstractions;
    using Acme.Gui.Controllers;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Survival.Interfaces;
    using Survival.Signals;
    using Survival.Views.UIView;
    using Construct.Replace.Signals;
	using Survival.Windows.Panels;
	using UnityEngine.SceneManagement;

	public class QuestsManager : AbstractWindowManager, IOpen<QuestsManager.OpenQuestPanelValue>, IRootWindow
    {
        private readonly UIQuestsView _view;
        private readonly OnBack _onBack;
        private readonly HealthManager _healthManager;
        private readonly List<IQuest> _panels;
        private readonly IQuest _questPanel;
        private readonly AddBufferedItem _addBufferedItem;
		private readonly ReplaceSignals _replaceSignals;
        private bool _isPause;
        private System.Action _onClose;

        public QuestsManager(UIQuestsView view, OnBack onBack, List<IQuest> panels,
            HealthManager healthManager, ReplaceSignals replaceSignals,
            AddBufferedItem addBufferedItem) : base(view)
        {
            _panels = panels;
            _healthManager = healthManager;
            // Single throws unless exactly one panel has the uid "QuestsNew", so a missing or
            // duplicated panel fails at construction.
            _questPanel = Find("QuestsNew");
            _view = view;
            _onBack = onBack;
	        _replaceSignals = replaceSignals;
            _addBufferedItem = addBufferedItem;
        }

        public override void Hide(System.Action onComplete)
        {
            _view.DetachPanel(_questPanel);
            base.Hide(onComplete);
        }
        
        public override void Show()
        {
			_view.AttachMain(_questPanel);
            // The health display is attached only when the active scene is named "Game".
            if (SceneManager.GetActiveScene().name == "Game")
            {
                _view.AttachTop(_healthManager);
            }
            base.Show();
        }

        public override void Listen()
        {
            // Opening the quests window resets any pending replace state first.
            _replaceSignals.ResetReplace.Fire();
            _view.Listen(Close);
            _questPanel.Listen();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _questPanel.Unlisten();
        }

        private void Close()
        {
            // Going back comes first, then buffered items are added, then the caller's callback
            // runs if one was given.
            _onBack.Fire();
            _addBufferedItem.Fire();
            if (_onClose != null)
                _onClose.Invoke();
        }

        private IQuest Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        public void Open(OpenQuestPanelValue value)
        {
            
            _onClose = value.OnClose;
            // OpenQuest is static and therefore shared across instances. It is the empty string
            // when the value was built with only a close callback.
            QuestsNewManager.OpenQuest = value.OpenQuest;
        }
        
        public class OpenQuestPanelValue
        {
            public System.Action OnClose;
            public string OpenQuest;

            /// <summary>
            /// Builds a value with a close callback and no quest to open.
            /// </summary>
            public OpenQuestPanelValue(System.Action onClose)
            {
                OnClose = onClose;
                OpenQuest = string.Empty;
            }

            /// <summary>
            /// Builds a value that opens the named quest, with no close callback.
            /// </summary>
            public OpenQuestPanelValue(string openQuest)
            {
                OpenQuest = openQuest;
                OnClose = null;
            }
        }
    }
}
