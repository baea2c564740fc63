/*
 * Change-notification delegate for CVar, plus the four value kinds listed in CVarType.
 */
using System;

namespace LunarConsolePlugin
{
    public delegate void CVarChangedDelegate( CVar cvar );

    public enum CVarType
    {
        Boolean = 0,
        Integer,
        Float,
        String
    }
}
