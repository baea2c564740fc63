/*
 * Keeps an on-disk cache of downloaded files under FileItem.Home, with an index of FileItem
 * records stored as JSON in a scrambled file of its own. A lazily created single instance loads
 * that index on first use, and Actualize then drops records whose file is gone or whose lifetime
 * has run out. Writes go through Save(FileItem, byte[], bool), which picks a unique name,
 * scrambles the bytes for records marked encrypted, writes them and adds the record to the index.
 * The private Save() writes the index itself through that same path, and Load reverses the byte
 * transform with a key taken from the file's own name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Acme.Utils;
using UnityEngine;

namespace Acme.FilesCache
{
    public class FileDatabase
    {
        private const string FileDatabaseKey = "FileDatabase#Data";

        /// <summary>
        /// Record describing the index file itself; Load sets it and Save() writes to it, and it is
        /// kept out of the index list.
        /// </summary>
        private static FileItem _database;
        private static FileDatabase _instance;
        private FileContainer _container;

        public FileDatabase()
        {
        }

        private static FileContainer Container
        {
            get { return Self._container; }
        }

        /// <summary>
        /// Creates and loads the single instance on first access. _instance is assigned before Load
        /// runs, so when code inside Load calls back into Self (Actualize reaching Container), it
        /// gets this instance instead of recursing.
        /// </summary>
        private static FileDatabase Self
        {
            get
            {
                if (_instance != null)
                    return _instance;

                _instance = new FileDatabase();
                _instance.Load();

                return _instance;
            }
        }

        /// <summary>
        /// Records a new file under a fresh unique name with the given version, then writes the
        /// index.
        /// </summary>
        public static void Save(string url, int version, byte[] data, bool encrypted = false)
        {
            var item = new FileItem
            {
                Url = ClearUrl(url),
                Version = version,
                File = UniqueName(),
                Encrypted = encrypted
            };

            Save(item, data);
            Save();
        }

        /// <summary>
        /// Draws random names until one is not yet on disk in Home; names held by index records are
        /// not checked.
        /// </summary>
        private static string UniqueName()
        {
            var name = StringRandom.Filename(32, 8);
            while (File.Exists(Path.Combine(FileItem.Home, name)))
                name = StringRandom.Filename(32, 8);

            return name;
        }

        /// <summary>
        /// Central write path: names the record if needed, scrambles encrypted data, creates the
        /// folder, writes the file, stamps Timestamp and lists the record. Any exception is logged
        /// and swallowed, so callers get no sign of failure.
        /// </summary>
        public static void Save(FileItem item, byte[] data, bool andUpdate = true)
        {
            try
            {
                if (string.IsNullOrEmpty(item.File))
                    item.File = UniqueName();

                if (item.Encrypted)
                {
                    // The first two dot-separated parts of the file name become the key strings,
                    // so encrypted names must contain a dot. Example with data byte 200, key char
                    // 7 and offset char 100: 200 ^ 7 = 207, plus 100 is 307, and 307 mod 255 is
                    // 52.
                    var r = item.File.Split('.');
                    data = Secure(data, r[0], r[1], (a, b, p) => (byte) (((a ^ b) + p) % 255));
                }

                if(!Directory.Exists(Path.GetDirectoryName(item.FullName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(item.FullName));
                
                File.WriteAllBytes(item.FullName, data);

                // Seconds on the Windows file-time scale, since ToFileTime counts 100-nanosecond
                // ticks; Actualize compares against the same scale.
                item.Timestamp = DateTime.UtcNow.ToFileTime() / 10000000;
                // The index record must never list itself, and a record that is already present is
                // not added twice.
                if (item != _database && !Container.List.Contains(item))
                    Container.List.Add(item);

                // Save() passes false, so writing the index does not recurse.
                if (andUpdate)
                    Save();
            }
            catch (Exception ex)
            {
                Debug.LogError("Exception " + ex.Message);
            }
        }

        /// <summary>
        /// Overwrites an indexed file in place, keeping its name and version. An unknown url
        /// becomes a new encrypted record with version 0, and andUpdate is not used in that case.
        /// </summary>
        public static void Save(string url, byte[] data, bool andUpdate = true)
        {
            var item = Cached(url);
            if (item != null)
            {
                Save(item, data, andUpdate);
            }
            else
            {
                Save(url, 0, data, true);
            }
        }

        /// <summary>
        /// Returns null when the file is missing; otherwise returns the bytes, unscrambled if the
        /// record is encrypted.
        /// </summary>
        public static byte[] Load(FileItem item)
        {
            return !File.Exists(item.FullName) ? null : Load(item, File.ReadAllBytes(item.FullName));
        }

        public static byte[] Load(FileItem item, byte[] data)
        {
            if (item.Encrypted)
            {
                var r = item.File.Split('.');
                // Inverse of the transform in Save; here p is the key char and b the offset char.
                // Continuing the example: 52 - 100 = -48, brought into 0..254 as 207, then 207 ^ 7
                // = 200.
                data = Secure(data, r[0], r[1], (a, p, b) => (byte) (((a - b) % 255 + 255) % 255 ^ p));
            }

            return data;
        }

        /// <summary>
        /// Removes the record from the index and writes the index; with andFile false the file
        /// stays on disk.
        /// </summary>
        public static void Delete(FileItem item, bool andFile = true)
        {
            if (andFile)
            {
                if (File.Exists(item.FullName))
                    File.Delete(item.FullName);
            }

            Container.List.Remove(item);
            Save();
        }

        /// <summary>
        /// Triggers the lazy load, then finds the record by exact Url after ClearUrl.
        /// </summary>
        public static FileItem Cached(string url)
        {
            return Self._container != null ? Self._container.Find(url) : null;
        }

        /// <summary>
        /// True only when the url is indexed and its file is still on disk.
        /// </summary>
        public static bool Exists(string url)
        {
            var item = Cached(url);
            return item != null && File.Exists(item.FullName);
        }

        /// <summary>
        /// Compares only the indexed Version; it does not check that the file exists.
        /// </summary>
        public static bool Cached(string url, int version)
        {
            var item = Cached(url);
            return item != null && item.Version == version;
        }

        /// <summary>
        /// Returns the url unchanged. Both Save and FileContainer.Find pass through it, so any
        /// change made here applies to stored and looked-up urls alike.
        /// </summary>
        public static string ClearUrl(string url)
        {
            return url;
        }

        /// <summary>
        /// Gathers records whose file is missing, then records with a positive Lifetime whose age
        /// exceeds it. Example: Timestamp 1000 and Lifetime 60 keep the record at time 1060 and
        /// remove it at 1061. Deletion runs over a separate list, so the index list is not changed
        /// while it is being enumerated, and each Delete writes the index.
        /// </summary>
        public static void Actualize()
        {
            var items = Container.List;
            var removeList = items.Where(item => !File.Exists(item.FullName)).ToList();

            var time = DateTime.UtcNow.ToFileTime() / 10000000;
            foreach (var item in items)
            {
                if (item.Lifetime <= 0) continue;
                if (time - item.Timestamp <= item.Lifetime) continue;
                if (!removeList.Contains(item))
                    removeList.Add(item);
            }

            foreach (var item in removeList)
            {
                Delete(item);
            }
        }

        /// <summary>
        /// Derives the index file's name from the application identifier, company name and product
        /// name, then reads and parses the index.
        /// </summary>
        private void Load()
        {
            // The identifier is repeated until it is at least 32 characters long, so the fixed
            // Substring windows below, which reach index 32, stay in range; a 10-character
            // identifier becomes 40 characters.
            var identifier = Application.identifier;
            while (identifier.Length < 32) identifier += Application.identifier;

            var p1 = identifier.Substring(0, 32);
            var p2 = identifier.Substring(2, 16);
            var p3 = Application.companyName;
            var f1 = StringRandom.Secure(p1, p2, p3, StringRandom.Q);

            const string f2 = ".";

            var p11 = identifier.Substring(8, 8);
            var p21 = identifier.Substring(16, 12);
            var p31 = Application.productName;
            var f21 = StringRandom.Secure(p11, p21, p31, StringRandom.P);

            // The dot joins the two parts and is what Save and Load later split on to get the key.
            identifier = f1 + f2 + f21;

            // Marked encrypted, so the index is scrambled with a key taken from its own name.
            _database = new FileItem {File = identifier, Encrypted = true};

            var data = Load(_database);
            if (data == null)
            {
                // No index file yet: start empty and skip Actualize.
                _container = new FileContainer();
            }
            else
            {
                var s = Encoding.UTF8.GetString(data);
                try
                {
                    // JsonUtility throws ArgumentException on malformed text; a null result also
                    // falls back to an empty container.
                    _container = JsonUtility.FromJson<FileContainer>(s) ?? new FileContainer();
                }
                catch (ArgumentException ex)
                {
                    Debug.LogError("[FileDatabase.Load] Error when parsing JSON");
                    Debug.LogError(ex.Message);
                    _container = new FileContainer();
                }
                // Reached whenever an index file was read, whether or not it parsed.
                Actualize();
            }
        }

        /// <summary>
        /// Serialises the container to JSON and writes it through the central path with andUpdate
        /// false. It does nothing until the index record exists.
        /// </summary>
        private static void Save()
        {
            if (_database == null) return;
            if (Container == null) return;

            Save(_database, Encoding.UTF8.GetBytes(JsonUtility.ToJson(Container)), false);
        }

        /// <summary>
        /// Applies q to each byte, with the password and offset chars cycling by index, and writes
        /// the results into the same array it returns.
        /// </summary>
        private static byte[] Secure(byte[] value, string password, string offset, Func<byte, char, char, byte> q)
        {
            for (var i = 0; i < value.Length; i++)
                value[i] = q(value[i], password[i % password.Length], offset[i % offset.Length]);

            return value;
        }

        /// <summary>
        /// Serialised by JsonUtility as the index, so List must stay a public field.
        /// </summary>
        [Serializable]
        private class FileContainer
        {
            public List<FileItem> List = new List<FileItem>();

            /// <summary>
            /// Returns the first record whose Url equals the cleaned url, or null.
            /// </summary>
            public FileItem Find(string url)
            {
                url = ClearUrl(url);
                return List.Find(x => x.Url == url);
            }
        }
    }
}
