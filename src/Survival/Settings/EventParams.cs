using UnityEngine;

namespace Survival
{
    // The events' settings that SurvivalSettingsInstaller binds; nothing in the game's files reads them.
    public class EventParams : ScriptableObject
    {
    }
}
