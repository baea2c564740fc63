namespace Survival.Models
{
    // The key under which a part of the game keeps its saved data.
    public static class SettingsPrefs
    {
        public static string GetKey(string name) => "Save." + name;
    }
}
