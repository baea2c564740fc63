/*
 * Runtime and stored forms of map events. EventData holds one event with three reward slots and
 * two required values. EventsStarted keeps its working List out of serialization. Through Unity's
 * callbacks it copies the list into _jsons before saving and rebuilds it from them after loading.
 */
using Survival.Activities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.MapEvents
{
    public class EventData
    {
        public string Uid;
        public bool IsStart;
        public long EndTime;
        public int[] Required;
        public string[] Rewards;
        public int DublonPrice;
        public EventData(string uid)
        {
            Uid = uid;
            Rewards = new string[3];
            Required = new int[2];
        }
    }

    [Serializable]
    public class EventsStarted : ISerializationCallbackReceiver
    {
        [NonSerialized]
        public List<EventData> List = new List<EventData>();

        [SerializeField] private List<EventJson> _jsons = new List<EventJson>();

        public void OnBeforeSerialize()
        {
            _jsons.Clear();

            foreach (var item in List)
            {
                // Only uid, end time, start flag, rewards and dublon price are written; Required
                // is left out.
                _jsons.Add(new EventJson() { U = item.Uid, T = item.EndTime, S = item.IsStart, R = item.Rewards, D = item.DublonPrice });
            }
        }
        public void OnAfterDeserialize()
        {
            List.Clear();

            foreach (var item in _jsons)
            {
                // The loaded Rewards array replaces the three-slot array the constructor made.
                List.Add(new EventData(item.U) { EndTime = item.T, IsStart = item.S, Rewards = item.R, DublonPrice = item.D });
            }
        }
    }
}
