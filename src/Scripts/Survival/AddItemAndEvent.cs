/*
 * Zenject signal that passes a string, an int and an Action callback.
 */
using System;
using Zenject;

namespace Survival.Signals
{
    public class AddItemAndEvent : Signal<string, int, Action, AddItemAndEvent>
    {
    }
}
