/*
 * A MonoBehaviour that, on Start, passes the text of a serialized JSON asset to a callback. It can
 * also download an image by URL and return it as a texture. GetNative stores the callback and
 * invokes it at once, synchronously, with the asset text. LoadImage starts a FileLoader coroutine
 * with the URL, version 0 and a Lifetime of 3600. OnLoad then decodes the bytes and calls the
 * stored completion callback.
 */
using System;
using Acme.FilesCache;
using Acme.Utils.Extensions;
using UnityEngine;

namespace Acme.NativeAdvertising
{
    public class NativeAdvertisingTest : MonoBehaviour
    {
        [SerializeField] private TextAsset _jsonExample;
        [SerializeField] private SpriteRenderer _spriteRenderer;


        private Action<string> _callback;

        public void Start()
        {
            GetNative(OnLoadJson);
        }

        public void GetNative(Action<string> callback)
        {
            _callback = callback;
            _callback.Invoke(_jsonExample.text);
        }

        private void OnLoadJson(string value)
        {
        }

        private Action<Texture2D> callback;

        private void LoadImage(string url, Action<Texture2D> onComplete)
        {
            // Only one completion callback is kept. Calling LoadImage again before the first
            // download ends replaces it, so both downloads report to the newer callback.
            callback = onComplete;
            FileLoader fileLoader;
            StartCoroutine((fileLoader = new FileLoader(new FileItem
            {
                Url = url,
                Version = 0,
                Lifetime = 3600,
            })
            {
                Callback = OnLoad,
            }).Load());
        }

        private void OnLoad(byte[] data)
        {
            // Nothing happens when no completion callback is stored or when the bytes do not
            // decode as an image.
            if (callback != null)
            {
                Texture2D texture = new Texture2D(1, 1);
                if (texture.LoadImage(data))
                    callback(texture);
            }
        }
    }
}
