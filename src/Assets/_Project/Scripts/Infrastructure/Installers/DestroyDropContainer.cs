/*
 * A signal with no arguments, fired when a drop container is destroyed.
 */
using Zenject;

namespace Installers
{
    public class DestroyDropContainer : Signal<DestroyDropContainer> { }
}
