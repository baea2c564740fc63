/*
 * Runs the pop-up shown when the player has no boat. Open shows a localized description from the
 * "Islands" table. Listen moves the view under the HUD controller and wires its buttons. Close
 * fires OnBack and moves the view back under the HUD interface. Build closes the pop-up, then
 * opens the crafting window with "Raft" and "Boat".
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.View;
using Survival.Windows;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers
{
    public class NoBoatWindowManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        /// <summary>
        /// Holds the signal that opens the crafting window, obtained from WindowsController so the
        /// manager receives it through its constructor.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;

            public Transitions(WindowsController window)
            {
                Crafting = window.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
            }
        }

        private readonly NoBoatWindow _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly Transitions _transitions;

        public NoBoatWindowManager(NoBoatWindow view, OnBack onBack, Transitions transitions, LocalizationManager localizationManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _transitions = transitions;
        }

        public override void Listen()
        {
            _view.SetPopupTransofrm();
            _view.Listen(OnClose, OnBuild);
        }

        private void OnClose()
        {
            _onBack.Fire();
            // Restores the view's normal parent; Listen moves it under the HUD controller again
            // the next time it is shown.
            _view.SetNormalTransform();
        }

        private void SetDescription(string desc)
        {
            _view.SetTextDescription(_localizationManager.Get("Islands", desc, false));
        }

        private void OnBuild()
        {
            OnClose();
            _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue("Raft", "Boat"));
        }

        public void Open(string value)
        {
            SetDescription(value);
        }
    }
}
