/*
 * Sends analytics events either bare, with one string parameter, or with a dictionary payload,
 * plus a conversion signal.
 */
using System.Collections.Generic;

namespace Analytics.Interfaces
{
    public interface IAnalyticsProvider
    {
        void SendConversion();
        void SendEvent(string eventName);
        void SendEventJson(string eventName, Dictionary<string, object> node);
        void SendEventParam(string eventName, string param);
    }
}
