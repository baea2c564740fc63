/*
 * On each step, compares the Build icon with a fixed icon name. Only when the result changes does
 * it push the interactable tag to the HUD controls and the replace panel and fire
 * UpdateInterfaceTree. Separately it keeps a pause flag: CraftBuilding clears it and ResetReplace
 * sets it, with listeners attached in Initialize and removed in LateDispose.
 */
using Construct.Replace;
using Construct.Replace.Signals;
using InteractableInterface.Signals;
using Spreadsheets.Stepables;
using Survival.Activities;
using Survival.Controllers;
using Survival.Windows.Panels;
using System;
using Zenject;

namespace InteractableInterface
{
    public class ActionButtonHelper : IStepable, IInitializable, ILateDisposable
    {
        private const string RightIcon = "function_icon_01";
        private const string ActionInteractable = "Action";

        private readonly ReplaceSignals _replaceSignals;
        private readonly HudControlsManager _hudControlsManager;
        private readonly ReplacePanelManager _replacePanelManager;
        private readonly Build _build;
        private readonly UpdateInterfaceTree _updateInterfaceTree;

        /// <summary>
        /// This is null at start and act is never null, so the first Step always pushes.
        /// </summary>
        private string _prevInteractable;
        /// <summary>
        /// Starts paused until a CraftBuilding signal arrives.
        /// </summary>
        private bool _isPause = true;

        public bool IsPaused => _isPause;

        public ActionButtonHelper(ReplaceSignals replaceSignals,
                                  HudControlsManager hudControlsManager,
                                  ReplacePanelManager replacePanelManager,
                                  UpdateInterfaceTree updateInterfaceTree, 
                                  Build build)
        {
            _replaceSignals = replaceSignals;
            _hudControlsManager = hudControlsManager;
            _replacePanelManager = replacePanelManager;
            _updateInterfaceTree = updateInterfaceTree;
            _build = build;
        }

        public void Step()
        {
            // act is "Action" when the icon matches RightIcon and empty otherwise. A value equal
            // to the previous one returns early, so the tree update fires only on a change.
            string act = _build.Icon == RightIcon ? ActionInteractable : string.Empty;
            if (_prevInteractable == act)
                return;

            _hudControlsManager.SetInteractable(act);
            _replacePanelManager.SetInteractable(act);
            _updateInterfaceTree.Fire();
            _prevInteractable = act;
        }

        public void LateDispose()
        {
            _replaceSignals.CraftBuilding.Unlisten(OnChoose);
            _replaceSignals.ResetReplace.Unlisten(OnReset);
        }

        public void Initialize()
        {
            _replaceSignals.ResetReplace.Listen(OnReset);
            _replaceSignals.CraftBuilding.Listen(OnChoose);
        }

        private void OnChoose()
        {
            _isPause = false;
        }

        private void OnReset()
        {
            _isPause = true;
        }
    }
}
