/*
 * Delegate types for native messages: one takes a string dictionary, the other a raw string.
 */
using System.Collections.Generic;

namespace LunarConsolePlugin
{
	internal delegate void LunarConsoleNativeMessageHandler( IDictionary<string,string> data );
	internal delegate void LunarConsoleNativeMessageCallback( string message );
}
