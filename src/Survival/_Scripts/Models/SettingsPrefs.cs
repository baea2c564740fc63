/*
 * Builds a key by putting "Save." before the name, so "Volume" gives "Save.Volume".
 */
namespace Survival.Models
{
    public static class SettingsPrefs
    {
        public static string GetKey(string name) => "Save." + name;
    }
}
