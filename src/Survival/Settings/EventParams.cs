/*
 * Empty ScriptableObject asset type with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Survival
{
    public class EventParams : ScriptableObject
    {
    }
}
