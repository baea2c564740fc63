/*
 * An empty Zenject signal type that carries no data, only the event itself.
 */
using Zenject;

namespace Installers
{
    public class RemoveDropContainer : Signal<RemoveDropContainer> { }
}
