/*
 * Wires the replace feature into the Zenject container. It declares the eight replace signals,
 * binds the scene's ReplacePanel as a controlled window, and registers both managers, their
 * Transitions helpers and the ReplaceSignals aggregator as singletons.
 */
namespace Construct.Replace.Installers
{
	using Construct.Replace.Signals;
	using Construct.Replace.View;
	using global::Installers;

	using UnityEngine;
	using Zenject;

	public class ReplaceInstaller : BaseMonoInstaller
	{
		[SerializeField] private ReplacePanel _panel;

		protected override void InstallSignals()
		{
			// ReplaceSignals receives each of these eight signal objects through its constructor,
			// so each one has to be declared here before ReplaceSignals can resolve.
			Container.DeclareSignal<ReplaceSignals.Choose>();
			Container.DeclareSignal<ReplaceSignals.Init>();
			Container.DeclareSignal<ReplaceSignals.Craft>();

			Container.DeclareSignal<ReplaceSignals.Upgrade>();
			Container.DeclareSignal<ReplaceSignals.Remove>();

			Container.DeclareSignal<ReplaceSignals.Reset>();
			Container.DeclareSignal<ReplaceSignals.Rotate>();
			Container.DeclareSignal<ReplaceSignals.Highlight>();
		}

		protected override void InstallWindows()
		{
			this.BindControllWindow<ReplacePanel>(_panel);
		}

		protected override void InstallManagers()
		{
			// NonLazy builds ReplaceManager when the container starts, so its constructor
			// subscribes to the signals right away. The panel manager is lazy and is created only
			// when something resolves it.
			Container.BindInterfacesAndSelfTo<ReplaceManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<ReplaceManager.Transitions>().AsSingle();

			Container.BindInterfacesAndSelfTo<ReplacePanelManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<ReplacePanelManager.Transitions>().AsSingle();
		}

		protected override void InstallOthers()
		{
			Container.BindInterfacesAndSelfTo<ReplaceSignals>().AsSingle();
		}
	}
}
