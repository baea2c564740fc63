/*
 * Zenject signal that passes a string, an int and a Vector3.
 */
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
    public class DamageWithPosition : Signal<string, int, Vector3, DamageWithPosition>
    {
    }
}
