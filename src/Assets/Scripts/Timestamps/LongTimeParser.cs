/*
 * Parses a timestamp string as a long. On success Timestamp holds the value; on failure it is set
 * to -1 and Parse returns false, so callers can check either one.
 */
namespace Acme.Timestamps
{
    public class LongTimeParser : ITimestampParser
    {
        public long Timestamp { get; private set; }

        public bool Parse(string timestamp)
        {
            if (long.TryParse(timestamp, out var result))
            {
                Timestamp = result;
                return true;
            }

            Timestamp = -1;
            return false;
        }
    }
}
