/*
 * Holds weighted pickables and draws one at random, in proportion to ChanceToSpawn, among those
 * marked available. Initialize caches the weight total that Get draws against, so it must run
 * before Get and again after availability or chances change. Uid lookups match the pickable's
 * Name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Settings/Item Generator", fileName = "ItemGenerator")]
    public class ItemGenerator : ScriptableObject
    {
        public List<PickableRandom> Pickables = new List<PickableRandom>();

        private float _total;

        public void Initialize()
        {
            _total = Pickables.Where(p => p.IsAvailable).Sum(p => p.ChanceToSpawn);
        }

        public IPickable Get()
        {
            var rand = Random.Range(0f, _total);
            foreach (var pickable in Pickables.Where(p => p.IsAvailable))
            {
                // Walks down the cumulative weights. Chances 1 and 3 give a total of 4, so a draw
                // of 2.5 becomes 1.5 and then -1.5, which picks the second pickable.
                rand -= pickable.ChanceToSpawn;
                if (rand < 0f)
                {
                    return pickable;
                }
            }

            // With no available pickables the total is 0 and the loop is empty, so null comes
            // back.
            return null;
        }

        public IPickable Get(string uid)
        {
            return GetPickableRandom(uid);
        }

        public PickableRandom GetPickableRandom(string uid)
        {
            return Pickables.Find(p => p.Uid == uid);
        }
    }
}
