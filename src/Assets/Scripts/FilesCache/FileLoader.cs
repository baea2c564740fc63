/*
 * Fetches a file's bytes inside a Unity coroutine, choosing between a network download and a copy
 * cached through FileDatabase. Each constructor keeps the cached entry for the url unless the
 * requested version is newer, and Load then branches on whether that entry has a local file and a
 * version. Each successful path stores the bytes in Data, sets the done flag and invokes Callback,
 * so Callback must be assigned before Load runs.
 */
using System;
using System.Collections;
using UnityEngine;
using File = System.IO.File;

namespace Acme.FilesCache
{
    public class FileLoader
    {
        private bool _isDone;
        private readonly FileItem _item;

        /// <summary>
        /// With the cache holding version 3, passing 5 builds a fresh item with no File, so Load
        /// downloads it; passing the default -1 keeps the cached entry.
        /// </summary>
        public FileLoader(string url, int version = -1)
        {
            var item = FileDatabase.Cached(url);
            if (item == null || version > item.Version)
                _item = new FileItem { Url = url, Version = version, Encrypted = false };
            else
                _item = item;
        }
        
        public FileLoader(FileItem item)
        {
            var it = FileDatabase.Cached(item.Url);
            if (it == null || item.Version > it.Version)
                _item = item;
            else
                _item = it;
        }

        public byte[] Data { get; private set; }

        public IEnumerator Load()
        {
            if (_item == null)
                yield break;

            // An item with no local file has never been saved, so it is fetched from the network.
            if (string.IsNullOrEmpty(_item.File))
            {
                D.Log("Load - 1");
                yield return Download();
            }
            else if (_item.Version > -1)
            {
                // A versioned cached entry tries the network first and falls back to its local
                // copy.
                D.Log("Load - 2");
                yield return DownloadNewVersion(_item);
            }
            else
            {
                D.Log("Load - 3");
                // A cached entry with no version is dropped and downloaded again on every load.
                FileDatabase.Delete(_item);
                yield return Download();
            }
        }

        private IEnumerator Download()
        {
            D.Log("Download - 0");
            using (var downloader = new WWW(_item.Url))
            {
                while (!downloader.isDone)
                    yield return downloader;

                if (string.IsNullOrEmpty(downloader.error))
                {
                    // A different entry for the same url, such as an older version when a newer
                    // one was requested, is removed before the new bytes are saved.
                    var cached = FileDatabase.Cached(_item.Url);
                    if (cached != null && cached != _item)
                        FileDatabase.Delete(cached);
                    FileDatabase.Save(_item, downloader.bytes);
                    Data = downloader.bytes;
                    _isDone = true;
                    if (Callback != null)
                        Callback.Invoke(Data);
                }
                else
                {
                    // A failed download only logs: Data stays null, the done flag stays false and
                    // Callback is not invoked.
                    Debug.Log("Url:" + _item.Url + "\nError:" + downloader.error);
                }
            }
        }

        private IEnumerator DownloadNewVersion(FileItem item)
        {
            D.Log("DownloadNewVersion - 0");
            // When the device is offline, the network is skipped and the local copy is read.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                yield return Load(item);
                yield break;
            }

            using (var downloader = new WWW(item.Url))
            {
                while (!downloader.isDone)
                    yield return downloader;

                if (string.IsNullOrEmpty(downloader.error))
                {
                    FileDatabase.Save(item, downloader.bytes);
                    Data = downloader.bytes;
                    _isDone = true;
                    if (Callback != null)
                        Callback.Invoke(Data);
                }
                else
                {
                    yield return Load(item);
                }
            }
        }

        private IEnumerator Load(FileItem item)
        {
            var filename = item.FullName;
            if (File.Exists(filename))
            {
                // The local file is read through WWW with a file URL, and the raw bytes pass
                // through FileDatabase.Load before they become Data.
                using (var downloader = new WWW("file:///" + filename))
                {
                    while (!downloader.isDone)
                        yield return downloader;

                    if (string.IsNullOrEmpty(downloader.error))
                    {
                        Data = FileDatabase.Load(item, downloader.bytes);
                        _isDone = true;
                        if (Callback != null)
                            Callback.Invoke(Data);

                        yield break;
                    }

                    D.Error("Url:", _item.Url, "\nError:", downloader.error);
                }

                // A local file that cannot be read is removed and fetched again from the url.
                FileDatabase.Delete(item);
                yield return Download();
            }
            else
            {
                FileDatabase.Delete(item, false);
                yield return Download();
            }
        }

        public Action<byte[]> Callback;

        public float Progress
        {
            get
            {
                // Progress is always either 0 or 1, with nothing in between.
                return IsDone() ? 1 : 0;
            }
        }

        public bool IsDone()
        {
            return _isDone;
        }
    }
}
