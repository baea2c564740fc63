/*
 * ScriptableObject listing timer definitions. Get returns the definition with a matching uid or
 * null, and SingleOrDefault throws if two definitions share a uid.
 */
using System.Linq;
using UnityEngine;

namespace Acme.Timer
{
    [CreateAssetMenu(menuName = "Acme/Timers", fileName = "Timers")]
    public class Timers : ScriptableObject
    {
        [SerializeField] private Timer[] _timers;

        public Timer[] GetAll()
        {
            return _timers;
        }

        public Timer Get(string uid)
        {
            return _timers.SingleOrDefault(f => f.Uid == uid);
        }
    }
}
