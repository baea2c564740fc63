/*
 * Builds random strings of lowercase letters and digits, and maps a string character by character
 * onto that same 36-character alphabet.
 */
using System;
using System.Text;

namespace Acme.Utils
{
    public static class StringRandom
    {
        private const string Chars = "abcdefghijklmnopqrstuvwxyz0123456789";
        private static readonly Random Random = new Random();

        public static readonly Func<char, char, char, int> Q = (a, b, c) => (a ^ b) + c;
        public static readonly Func<char, char, char, int> P = (a, b, c) => (a + b) ^ c;

        public static string Filename(int nameLength, int extensionLength)
        {
            return Next(nameLength) + "." + Next(extensionLength);
        }

        public static string Secure(string value, string password, string offset, Func<char, char, char, int> q)
        {
            var result = new StringBuilder(value.Length);
            for (var i = 0; i < value.Length; i++)
                result.Append(Chars[q(value[i], password[i % password.Length], offset[i % offset.Length]) % Chars.Length]);
            return result.ToString();
        }

        private static string Next(int length)
        {
            var result = new StringBuilder(length);
            // System.Random is not thread-safe, so every call shares it under this lock.
            lock (Random)
            {
                for (var i = 0; i < length; i++)
                    result.Append(Chars[Random.Next(Chars.Length)]);
            }
            return result.ToString();
        }
    }
}
