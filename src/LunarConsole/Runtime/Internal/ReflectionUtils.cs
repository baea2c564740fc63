/*
 * Predicate delegates for filtering types and methods during reflection.
 */
using System;
using System.Reflection;

namespace LunarConsolePluginInternal
{
	public delegate bool ReflectionTypeFilter( Type type );
	public delegate bool ListMethodsFilter( MethodInfo method );
}
