// Replacement for Zenject's ModestTree helpers (Assert and the extensions the game uses).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace ModestTree
{
    public static class Assert
    {
        public static void That(bool condition, string message, params object[] args)
        {
            if (!condition)
                throw new ZenjectException("Assert hit! " + message.Fmt(args));
        }

        public static void That(bool condition, Func<string> message)
        {
            if (!condition)
                throw new ZenjectException("Assert hit! " + message());
        }

        public static void Warn(bool condition, Func<string> message)
        {
            if (!condition)
                Debug.LogWarning("Warning: " + message());
        }
    }

    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Any();

        public static bool ContainsItem<T>(this IEnumerable<T> source, T item) => source.Contains(item);

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }

    public static class MiscExtensions
    {
        public static string Fmt(this string s, params object[] args)
        {
            return args == null || args.Length == 0 ? s : string.Format(s, args.Select(a => a ?? "NULL").ToArray());
        }

        public static TValue GetValueAndRemove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            var value = dictionary[key];
            dictionary.Remove(key);
            return value;
        }
    }
}

namespace ModestTree.Util
{
    public static class DelegateExtensions
    {
        public static string ToDebugString(this Delegate action)
        {
            return action.Method.DeclaringType?.Name + "." + action.Method.Name;
        }
    }
}
