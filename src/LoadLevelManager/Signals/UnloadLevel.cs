using Zenject;

namespace LoadLevelManager.Signals
{
    /// <summary>
    /// A parameterless Zenject signal, fired just before a scene load.
    /// </summary>
    public class UnloadLevel : Signal<UnloadLevel>
    {
    }
}
