/*
 * An asset listing pickables for lookup by uid, which is each entry's Name. The first match comes
 * back, or null when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Settings/Pickables", fileName = "Pickables")]
    public class Pickables : ScriptableObject
    {
        public List<PickableRandom> List = new List<PickableRandom>();

        public IPickable Get(string uid)
        {
            return List.Find(p => p.Uid == uid);
        }
    }
}
