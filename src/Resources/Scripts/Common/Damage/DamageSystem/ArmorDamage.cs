/*
 * On each damage event, wears one randomly chosen equipment cell that still has durability by one
 * use. This is skipped in sandbox mode and for hunger or thirst damage. It subscribes to Damage in
 * the constructor and unsubscribes in LateDispose.
 */
using System.Collections.Generic;
using Containers;
using Containers.Models;
using Save;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DamageSystem
{
    public class ArmorDamage : ILateDisposable
    {
        private readonly Damage _damage;
        private IStorage _equipment;

        public ArmorDamage(Damage damage, [Inject(Id = "equipment")] IStorage equipment)
        {
            _damage = damage;
            _equipment = equipment;
            _damage.Listen(OnDamage);
        }
        
        public void LateDispose()
        {
            _damage.Unlisten(OnDamage);
        }

        private void OnDamage(string source, int value)
        {
            if (SaveGameManager.SandboxEnabled) return;
            if (source.Equals("Hunger") || source.Equals("Thirst"))
                return;

            var armorNotWasted = new List<Cell>();
            foreach (var armorNotWasted1 in _equipment.Cells)
                if (armorNotWasted1 != null && armorNotWasted1.Durability > 0)
                    armorNotWasted.Add(armorNotWasted1);

            if (armorNotWasted.Count == 0)
                return;

            // Random.Range with int arguments excludes the upper bound, so the index covers every
            // entry of the list.
            var day = Random.Range(0, armorNotWasted.Count);
            const int i = 1;
            armorNotWasted[day].UseItem(i);
        }
    }
}
