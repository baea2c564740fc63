/*
 * Zenject signals carrying a Marker, used to add and remove HUD markers.
 */
using Markers.Models;
using Zenject;

namespace Markers.Signals
{
    public class ListenMarker : Signal<Marker, ListenMarker>
    {
    }

    public class UnlistenMarker : Signal<Marker, UnlistenMarker>
    {
    }
}
