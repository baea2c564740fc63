/*
 * Resolves window managers from the Zenject container by type and returns them as IWindowManager
 * for the navigation stack.
 */
using Acme.Gui.Interfaces;
using Zenject;

namespace Acme.Gui
{
    public class PrefabsFactory
    {
        readonly DiContainer _container;

        [Inject]
        public PrefabsFactory(DiContainer container)
        {
            _container = container;
        }

        public IWindowManager Get<T>()where T:IWindowManager
        {
            return _container.Resolve<T>();
        }
    }
}
