/*
 * A signal that carries the ConstructionInstance being destroyed.
 */
using Construct.Model;
using Zenject;

namespace Installers
{
    public class ConstructionDestroy : Signal<ConstructionInstance, ConstructionDestroy> { }
}
