using System;

namespace Other
{
    /// <summary>
    /// Records the local time when a window opened and formats seconds as a rounded whole number.
    /// </summary>
    public static class TimeManager
    {
        public static DateTime WindowOpened { get; private set; }

        public static void OpenWindow()
        {
            WindowOpened = DateTime.Now;
        }

        public static string RoundTime(double seconds)
        {
            // Math.Round rounds halves to even, so 2.5 gives "2" and 3.5 gives "4".
            return ((int) Math.Round(seconds)).ToString();
        }
    }
}
