/*
 * Zenject installer that declares the two remove-items signals and binds ItemsPurchaseManager as a
 * non-lazy singleton, with its Transitions as a singleton.
 */
using ItemsPurchase.Signals01;
using Zenject;

namespace ItemsPurchase
{
	public class ItemsPurchaseInstaller: MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.DeclareSignal<TryRemoveItems01>();
			Container.DeclareSignal<TryRemoveStatus01>();
			Container.BindInterfacesAndSelfTo<ItemsPurchaseManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<ItemsPurchaseManager.Transitions>().AsSingle();
		}
	}
}
