/*
 * Signal type that carries a DropContainerComponent; MarkerInstaller fires it from a marker's
 * callback.
 */
using DropContainers01;
using Zenject;

namespace Installers
{
    public class OnPickupDropContainer : Signal<DropContainerComponent, OnPickupDropContainer>
    {
    }
}
