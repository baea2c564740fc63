/*
 * Wraps one native ad for a view and reports through three callbacks given at construction: one
 * for the ad data, one for its texture and one for failure. Load is an IEnumerator that completes
 * in a single step. It calls the failure callback when no data is held, stops silently when the
 * data has no texture yet, and otherwise passes on the data and then the texture. OnLoad decodes
 * downloaded image bytes into a texture, stores it on the data and reports it.
 */
using System;
using System.Collections;
using Acme.FilesCache;
using Acme.Utils.Extensions;
using Extentons.Bridge;
using UnityEngine;

namespace Acme.NativeAdvertising
{
    public class NativeAdvertise
    {
        private static NativeSdk _sdk;
        private readonly Action<NativeAdvertiseData> _onData;
        private readonly Action<Texture2D> _onTexture;
        private readonly Action _onFailed;
        private FileLoader _fileLoader;

        private NativeAdvertiseData _data;

        public NativeAdvertise(Action<NativeAdvertiseData> onData, Action<Texture2D> onTexture, Action onFailed)
        {
            _onData = onData;
            _onTexture = onTexture;
            _onFailed = onFailed;
        }

        public static void Initialize()
        {
        }

        public static bool IsInitialized => false;
        public static bool IsAvailable => false;

        public static NativeAdvertise Get(Action<NativeAdvertiseData> onData, Action<Texture2D> onTexture, Action onFailed)
        {
            return null;
        }

        public IEnumerator Load()
        {
            if (_data == null)
            {
                _onFailed();
                yield break;
            }

            if (_data.Texture == null)
                yield break;

            _onData(_data);
            _onTexture(_data.Texture);
        }

        private void OnLoad(byte[] data)
        {
            // LoadImage resizes the texture to the decoded image, so the starting 1x1 size does
            // not matter. If decoding fails, the method returns before storing or reporting
            // anything.
            var texture = new Texture2D(1, 1);
            if (!texture.LoadImage(data))
                return;
            _data.Texture = texture;

            _onTexture(texture);
        }

        public void Click()
        {
        }

        public void ItVisible()
        {
        }
    }
}
