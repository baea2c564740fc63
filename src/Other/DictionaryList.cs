/*
 * Maps each key to a list of values. The list is created on the first Add, and the key is dropped
 * once Remove empties its list, so ContainsKey means a value is still present. The indexer and
 * enumerator expose the underlying dictionary directly.
 */
using System.Collections.Generic;

namespace Other
{
    public class DictionaryList<T, U>
    {
        private Dictionary<T, List<U>> _dictionary;

        public DictionaryList()
        {
            _dictionary = new Dictionary<T, List<U>>();
        }

        public List<U> this[T key]
        {
            get => _dictionary[key];
            set => _dictionary[key] = value;
        }

        public Dictionary<T, List<U>>.KeyCollection Key => _dictionary.Keys;

        public Dictionary<T, List<U>>.ValueCollection Values => _dictionary.Values;

        public void Add(T key, U value)
        {
            if (_dictionary.ContainsKey(key))
                _dictionary[key].Add(value);
            else
                _dictionary.Add(key, new List<U> {value});
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an absent key; List.Remove drops
        /// only the first equal value, so a value added twice needs two calls.
        /// </summary>
        public void Remove(T key, U value)
        {
            var list = _dictionary[key];
            list.Remove(value);
            if (list.Count == 0)
                _dictionary.Remove(key);
        }

        public Dictionary<T, List<U>>.Enumerator GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        public bool ContainsKey(T key)
        {
            return _dictionary.ContainsKey(key);
        }
    }
}
