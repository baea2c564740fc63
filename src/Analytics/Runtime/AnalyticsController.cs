// Stand-in for the analytics SDKs behind the game's AnalyticsController: events are only logged.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public class AnalyticsController
    {
        public void SendEvent(string eventName)
        {
            Debug.Log("[Analytics] " + eventName);
        }

        public void SendEventParam(string eventName, string param)
        {
            Debug.Log("[Analytics] " + eventName + " " + param);
        }

        public void SendEvent(string eventName, Dictionary<string, object> data)
        {
            Debug.Log("[Analytics] " + eventName + " (" + data.Count + " values)");
        }
    }
}
