/*
 * Keeps every value as a string in one dictionary. The dictionary is loaded from DataService.json
 * in the persistent data folder when the object is built, and the whole file is written back on
 * each set, delete or clear. Typed getters turn the stored text back with the invariant culture,
 * and objects go through JsonUtility as JSON text, so a key can be read as any type its text
 * converts to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

namespace Acme.Cloud.DataService
{
    public class MockDataService : IDataService
    {
        private readonly string _path = Path.Combine(Application.persistentDataPath, "DataService.json");
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public MockDataService()
        {
            if (!File.Exists(_path))
            {
                return;
            }

            // Keys and Values are parallel lists, so entry i of one pairs with entry i of the
            // other; a key listed twice keeps its later value.
            var saved = JsonUtility.FromJson<Saved>(File.ReadAllText(_path));
            for (var i = 0; i < saved.Keys.Count; i++)
            {
                _values[saved.Keys[i]] = saved.Values[i];
            }
        }

        public bool Has(string key) => _values.ContainsKey(key);

        public void Delete(string key)
        {
            _values.Remove(key);
            Save();
        }

        public void Clear()
        {
            _values.Clear();
            Save();
        }

        public void Save()
        {
            var saved = new Saved { Keys = new List<string>(_values.Keys), Values = new List<string>(_values.Values) };
            File.WriteAllText(_path, JsonUtility.ToJson(saved));
        }

        public int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public void SetInt(string key, int value) => Set(key, value);
        public long GetLong(string key, long defaultValue = 0) => Get(key, defaultValue);
        public void SetLong(string key, long value) => Set(key, value);
        public float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public bool GetBool(string key, bool defaultValue = false) => Get(key, defaultValue);
        public void SetBool(string key, bool value) => Set(key, value);
        public string GetString(string key, string defaultValue = null) => Get(key, defaultValue);
        public void SetString(string key, string value) => Set(key, value);

        public T GetObject<T>(string key, T defaultValue = default) =>
            _values.TryGetValue(key, out var json) ? JsonUtility.FromJson<T>(json) : defaultValue;

        public void SetObject<T>(string key, T value) => Set(key, JsonUtility.ToJson(value));

        /// <summary>
        /// The stored text is converted to T with the invariant culture, so "1.5" reads back as
        /// 1.5f whatever the device locale, and "True", which SetBool stores for true, reads back
        /// as true. Text that does not convert to T throws rather than giving back the default.
        /// </summary>
        private T Get<T>(string key, T defaultValue) =>
            _values.TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

        private void Set(string key, object value)
        {
            // The value is stored as invariant text and the whole file is rewritten, so every set
            // costs a full save.
            _values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
            Save();
        }

        [Serializable]
        private class Saved
        {
            public List<string> Keys;
            public List<string> Values;
        }
    }
}
