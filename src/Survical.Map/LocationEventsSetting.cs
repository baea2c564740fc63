/*
 * Asset holding per-uid event settings and two curves that turn a random number into an item
 * amount or an event time. Both methods seed a new System.Random from a shared counter with
 * post-increment. The seed used is the value before the step, and the setter sends the counter
 * back to 0 instead of letting it reach int.MaxValue.
 */
using Survival.Map.Model;
using System;
using System.Linq;
using UnityEngine;

namespace Survival.MapEvents
{
    [CreateAssetMenu(menuName = "Map/LocationEventsSetting", fileName = "LocationEventsSetting")]
    public class LocationEventsSetting : ScriptableObject
    {
        [SerializeField] private EventSetting[] _events;
        [SerializeField] private AnimationCurve _itemRandomSpawn;
        [SerializeField] private AnimationCurve _timeRandomSpawn;

        private int _seedValue;

        private int _seed
        {
            get => _seedValue;
            set => _seedValue = value != int.MaxValue ? value : 0;
        }

        public EventSetting Get(string uid)
        {
            return _events.SingleOrDefault(f => f.Uid == uid);
        }

        public int GetRandomEventTime()
        {
            System.Random rnd;
            rnd = new System.Random(_seed++);

            // NextDouble lies in [0,1), and the curve value is truncated toward zero, so 2.7
            // becomes 2.
            return (int)_timeRandomSpawn.Evaluate((float)rnd.NextDouble());
        }

        public int GetRandomItemAmount()
        {
            System.Random rnd;
            rnd = new System.Random(_seed++);

            return (int)_itemRandomSpawn.Evaluate((float)rnd.NextDouble());
        }
    }
}
