using Push.Local;

namespace DefaultNamespace
{
    // The game's access to the local notifications.
    public class PushManager
    {
        public PushManager(IPushProvider provider)
        {
            Controller = new LocalPushManager(provider);
        }

        public IPushController Controller { get; }
    }
}
