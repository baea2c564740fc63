/*
 * A contract for a key-value store of the game's saved data, with typed getters and setters by
 * string key. Each getter takes a default, which it returns when the key holds nothing.
 */
namespace Acme.Cloud.DataService.Interfaces
{
    public interface IDataService
    {
        bool Has(string key);
        void Delete(string key);
        void Clear();
        void Save();
        int GetInt(string key, int defaultValue = 0);
        void SetInt(string key, int value);
        long GetLong(string key, long defaultValue = 0);
        void SetLong(string key, long value);
        float GetFloat(string key, float defaultValue = 0f);
        bool GetBool(string key, bool defaultValue = false);
        void SetBool(string key, bool value);
        string GetString(string key, string defaultValue = null);
        void SetString(string key, string value);
        /// <summary>
        /// Reads back a whole object stored under the key, as SetObject wrote it.
        /// </summary>
        T GetObject<T>(string key, T defaultValue = default);
        void SetObject<T>(string key, T value);
    }
}
