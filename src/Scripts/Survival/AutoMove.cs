/*
 * Zenject signal that passes a Transform, two floats and an Action callback.
 */
using System;
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
    public class AutoMove : Signal<Transform, float, float, Action, AutoMove>
    {
    }
}
