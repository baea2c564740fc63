/*
 * Low-level push scheduling where a single SendPush carries start delay, repeat interval and
 * repeat count together.
 */
namespace Push.Local
{
    public interface IPushProvider
    {
        void SendPush(int id, string title, string message, long startDelay, 
                            long repeatDelay, int repeatCount);

        void CancelPush(int id);

        void CancelAllPush();
    }
}
