/*
 * Zenject signal carrying one integer value.
 */
using Zenject;

namespace Installers
{
    public class EndGameTimer : Signal<int, EndGameTimer>
    {
    }
}
