using UnityEngine;

namespace Survival
{
    // The Christmas gifts' settings that SurvivalSettingsInstaller binds; nothing in the game's files reads them.
    public class ChristmasGifts : ScriptableObject
    {
    }
}
