/*
 * Forwards named analytics events to the injected AnalyticsController, either bare, with one
 * parameter, or with a key/value payload.
 */
#region using directives

using System.Collections.Generic;
using Analytics;
using UnityEngine;
using Zenject;

#endregion

namespace Acme.Analytics
{
    public sealed class AnalyticsManager
    {
        private readonly AnalyticsController _analytics;

        [Inject]
        public AnalyticsManager(AnalyticsController analytics)
        {
            _analytics = analytics;
        }

        public void Event(string value)
        {
            _analytics.SendEvent(value);
            // Only this overload writes a log line; the parameter and payload overloads send
            // silently.
            Debug.Log("[Raft] Send event " + value);
        }

        public void Event(string value, string param)
        {
            _analytics.SendEventParam(value, param);
        }

        public void Event(string value, Dictionary<string, object> data)
        {
            _analytics.SendEvent(value, data);
        }
        
        public void Event(string value, Dictionary<string, int> data)
        {
            _analytics.SendEvent(value, FromIntToObjects(data));
        }

        /// <summary>
        /// Copies each pair into a new object-valued dictionary, boxing the ints, because the
        /// controller's payload overload takes object values; an empty input gives an empty
        /// dictionary.
        /// </summary>
        private Dictionary<string, object> FromIntToObjects(Dictionary<string, int> dictionary)
        {
            var value = new Dictionary<string, object>();
            foreach (var keyValuePair in dictionary)
            {
                value.Add(keyValuePair.Key, keyValuePair.Value);
            }

            return value;
        }
    }
}
