/*
 * Exposes the Transform used to display damage.
 */
using UnityEngine;

namespace DamageSystem.Interfaces
{
    public interface IDamageView
    {
        Transform ViewDamage { get; }
    }
}
