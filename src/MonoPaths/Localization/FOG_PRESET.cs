/*
 * Fog presets from clear to sandstorm, plus Custom.
 */
namespace DynamicFogAndMist
{
    public enum FOG_PRESET
    {
        Clear,
        Mist,
        WindyMist,
        GroundFog,
        Fog,
        HeavyFog,
        SandStorm,
        Custom,
    }
}
