/*
 * Int-id push scheduling; unlike ILocalPush, its repeat variant also takes a repeat count, and
 * there is no enum overload.
 */
namespace Push.Local
{
    public interface IPushController
    {
        void SendPush(int id, string title, string message, long delay);

        void SendRepeatPush(int id, string title, string message,
                                      long startDelay, long repeatDelay, int repeatCount);
        void SendPushInHour(int id, string title, string message, int hour);

        void CancelPush(int id);

        void CancelAllPush();
    }
}
