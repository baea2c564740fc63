/*
 * Serializable record for one cached file, kept in the FileDatabase index; its path resolves under
 * a Files folder in Unity's persistent data path.
 */
using System;
using System.IO;
using UnityEngine;

namespace Acme
{
    namespace FilesCache
    {
        [Serializable]
        public class FileItem
        {
            public string Url;
            public string File;
            public int Version;
            public bool Encrypted;
            /// <summary>
            /// Seconds on the file-time scale, set when FileDatabase.Save writes the file.
            /// </summary>
            public long Timestamp;
            /// <summary>
            /// Maximum age in seconds; zero or less means Actualize never expires the record.
            /// </summary>
            public long Lifetime;

            public static string Home
            {
                get { return Path.Combine(Application.persistentDataPath, "Files"); }
            }

            public string FullName
            {
                get { return GetFullName(File); }
            }

            public string GetFullName(string name)
            {
                return Path.Combine(Home, name);
            }
        }
    }
}
