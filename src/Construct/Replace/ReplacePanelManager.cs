/*
 * Drives the ReplacePanel view from ReplaceSignals and turns its button presses back into signals.
 * Init shows the cancel and get-for-replace buttons. Craft and Choose pick between the reduced
 * ShowCustom layout and the full layout with a max-level marker. Reset hides the panel and shows
 * the belt bar again. The button handlers fire Reset, Rotate, Remove (after a yes/no popup) or
 * Upgrade, which ReplaceManager acts on. Signal subscriptions are dropped on level unload.
 */
namespace Construct.Replace
{
	using Acme.Gui.Controllers;
	using Acme.Gui.Interfaces;
	using Acme.Gui.Signals;
	using Construct.Controllers;
	using Construct.Model;
	using Construct.Replace.Signals;
	using Construct.Replace.View;
	using global::DropContainers01;
	using LoadLevelManager.Signals;
	using Survival;
	using Survival.Drawers;
	using Survival.Signals;
	using Survival.Windows;
	using Survival.Widgets.UI.Button;
	using Survival.Windows.Panels;
	using UnityEngine;
	using InteractableInterface.Signals;

	public class ReplacePanelManager : IHud, IPanel
	{
		private readonly ReplacePanel _view;
		private readonly ReplaceSignals _replaceSignals;
		private readonly PressButton _pressButton;
		private readonly HideBeltBar _hideBeltBar;
		private readonly Builder _builder;
		private readonly UnloadLevel _unloadLevel;
		private readonly Transitions _transitions;
		private readonly UpdateInterfaceTree _updateInterfaceTree;

		/// <summary>
		/// Cleared on Init and set by a Highlight(true) signal; only while it is true do the
		/// get-for-replace button and Close fire Highlight(false).
		/// </summary>
		private bool _isSelectObjectForReplace;

		public ReplacePanelManager(
			ReplacePanel view,
			HideBeltBar hideBeltBar,
			Builder builder,
			UnloadLevel unloadLevel,
			Transitions transitions,
			ReplaceSignals replaceSignals,
			UpdateInterfaceTree updateInterfaceTree,
			PressButton pressButton
		)
		{
			_view = view;
			_replaceSignals = replaceSignals;
			_pressButton = pressButton;
			_hideBeltBar = hideBeltBar;
			_builder = builder;
			_unloadLevel = unloadLevel;
			_transitions = transitions;
			_updateInterfaceTree = updateInterfaceTree;

			_unloadLevel.Listen(OnUnloadLevel);

			_replaceSignals.ChooseReplace.Listen(OnChoose);
			_replaceSignals.ResetReplace.Listen(OnReset);
			_replaceSignals.InitReplace.Listen(OnInit);
			_replaceSignals.CraftBuilding.Listen(OnCraft);
			
			_replaceSignals.HighLight.Listen(OnHighLight);
		}

		public string Uid => "Replace";

		public void Attach(Transform parent)
		{
			_view.Attach(parent);
		}

		public void Detach()
		{
			_view.Detach();
		}

		public void Listen()
		{
			// HideAll right after wiring starts the panel with every button inactive until a
			// signal shows them.
			_view.Listen(Cancel, Rotate, Replace, Remove, Upgrade, GetForReplace);
			_view.HideAll();
		}

		public void SetInteractable(string uid)
		{
			_view.SetInteractable(uid);
		}

		private void GetForReplace()
		{
			if(!_isSelectObjectForReplace) return;

			_replaceSignals.HighLight.Fire(false, null);
		}

		private void OnHighLight(bool cond, GameObject obj)
		{
			if(!cond) return;
			
			_isSelectObjectForReplace = true;
			_view.BlinkGetForReplace();
		}

		public void Unlisten()
		{
			_view.Unlisten();
		}

		private void OnUnloadLevel()
		{
			_unloadLevel.Unlisten(OnUnloadLevel);

			_replaceSignals.ChooseReplace.Unlisten(OnChoose);
			_replaceSignals.ResetReplace.Unlisten(OnReset);
			_replaceSignals.InitReplace.Unlisten(OnInit);
			_replaceSignals.CraftBuilding.Unlisten(OnCraft);
			_replaceSignals.HighLight.Unlisten(OnHighLight);
		}

		private void Cancel()
		{
			// Close runs only after the view's hide animation ends, through the endHide callback.
			_view.Show(false, Close);
		}

		private void Close()
		{
			if(_isSelectObjectForReplace)
			{
				_replaceSignals.HighLight.Fire(false, null);
			}

			_replaceSignals.ResetReplace.Fire();
		}

		private void Rotate()
		{
			_replaceSignals.RotateBuilding.Fire();
		}

		private void Replace()
		{
			// The Reload handler is attached only around the press call, so it catches only a
			// Reload raised while Fire runs.
			ArmsDrawer.Reload += Reload;
			_pressButton.Fire(HudControlsManager.TypeButtons.First);
			ArmsDrawer.Reload -= Reload;
		}

		private void Reload(float delay)
		{
			_view.StartReload(delay);
		}

		private void Remove()
		{
			var data = new YesNoPopupManager.Data
			{
				OnYes = OnYes,
				OnNo = ()=> _replaceSignals.ResetReplace.Fire(),
				Uid = "RemoveConstruction"
			};

			_transitions.YesNoPopup.Fire(data);
		}

		private void OnYes()
		{
			_replaceSignals.RemoveBuilding.Fire();
		}

		private void Upgrade()
		{
			_replaceSignals.UpgradeBuilding.Fire();
		}

		private void OnInit()
		{
			_isSelectObjectForReplace = false;
			_view.Show(true);
			_view.ShowCancel();
			_view.ShowGetForReplace(true);
			_view.ShowMaxLevel(false);
			_hideBeltBar.Fire(true);
		}

		private void OnCraft()
		{
			_hideBeltBar.Fire(true);
			_view.ShowMaxLevel(false);
			_view.ShowGetForReplace(false);
			_view.Show(true);
			// Crafting a new building has no instance, so null selects the custom layout.
			OnChoose(null);
		}

		private void OnChoose(ConstructionInstance instance)
		{
			_view.ShowGetForReplace(false);
			
			// A drop container also gets the custom layout, without remove and upgrade.
			// GetComponent's result converts to bool through Unity's object operator.
			var show = instance == null || instance.GetComponent<DropContainerComponent>();
			if(show)
			{
				_view.ShowCustom();
			}
			else
			{
				// The marker shows when the configured MaxLevel is at or below the instance level;
				// for example, MaxLevel 3 at level 3 shows it.
				var maxLevel = _builder.GetElement(instance.Element).MaxLevel <= instance.Level;
				
				_view.ShowMaxLevel(maxLevel);
				_view.ShowAll();
			}
		}

		private void OnReset()
		{
			// Unity's null check also skips a destroyed view.
			if(_view != null) _view.Show(false);
			_hideBeltBar.Fire(false);
		}

		public class Transitions
		{
			public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;

			public Transitions(WindowsController window)
			{
				YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
			}
		}
	}
}
