// Stand-in for Lunar Mobile Console: the two types that the plugin's delegates kept in src/ name; no console exists here.
namespace LunarConsolePlugin
{
    public class CVar { }
}

namespace LunarConsolePluginInternal
{
    public class CAction { }
}
