/*
 * Predicate delegate that takes a CAction and returns a bool verdict.
 */
namespace LunarConsolePluginInternal
{
	delegate bool CActionFilter( CAction action );
}
