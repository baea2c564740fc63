/*
 * Wraps a push provider in a LocalPushManager and exposes it as the push controller interface.
 */
using Push.Local;

namespace DefaultNamespace
{
    public class PushManager
    {
        public PushManager(IPushProvider provider)
        {
            Controller = new LocalPushManager(provider);
        }

        public IPushController Controller { get; }
    }
}
