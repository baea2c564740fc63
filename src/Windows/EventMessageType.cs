/*
 * Six message kinds; None comes first, so it is the default value 0.
 */
namespace Survival.Windows
{
    public enum EventMessageType
    {
        None,
        Start,
        Finish,
        Timer,
        Status,
        Alert
    }
}
