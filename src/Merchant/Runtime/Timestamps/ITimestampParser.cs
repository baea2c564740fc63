/*
 * Parse takes a timestamp string and returns a bool; Timestamp exposes a long.
 */
namespace Acme.Timestamps
{
    public interface ITimestampParser
    {
        bool Parse(string timestamp);
        long Timestamp { get; }
    }
}
