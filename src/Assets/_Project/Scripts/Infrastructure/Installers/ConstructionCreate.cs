/*
 * A signal that carries a string when a construction is created.
 */
using Zenject;

namespace Installers
{
    public class ConstructionCreate : Signal<string, ConstructionCreate> { }
}
