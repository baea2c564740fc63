/*
 * Groups an integer string's digits with spaces; input that doesn't parse as a long comes back
 * unchanged.
 */
using System.Globalization;

namespace Utils01
{
    public static class Helpers
    {
        // "1234567" reads "1 234 567".
        public static string SetSpaces(string number)
        {
            long value;
            if (!long.TryParse(number, out value))
                return number;
            // Only the group separator changes, so a negative value keeps its sign: "-1234" gives
            // "-1 234".
            var format = new NumberFormatInfo { NumberGroupSeparator = " " };
            return value.ToString("#,0", format);
        }
    }
}
