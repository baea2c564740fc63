/*
 * Holds one value under a string id and notifies Update subscribers on every SetValue call, even
 * when the value is unchanged. Listen ties it to the scene-unload signal, so Dispose clears
 * subscribers and removes the entry from its owner through the supplied callback.
 */
using System;
using LoadLevelManager.Signals;
using Observer.Interfaces;

namespace Observer.Models
{
    public class Observable<T> : IObserverLite<T>
    {
        public delegate void Remove<T1>(string uid);
        
        public T Value { get; private set; }
        public event Action<T> Update;

        public readonly bool DisposeInNewScene;
        private UnloadLevel _unloadLevel;
        private Remove<T> _remove;

        public Observable(string uid, bool disposeInNewScene = true)
        {
            DisposeInNewScene = disposeInNewScene;
            Uid = uid;
            Value = default(T);
        }

        public string Uid { get; private set; }

        public void SetValue(T value)
        {
            Value = value;
            Update?.Invoke(Value);
        }

        public void Listen(UnloadLevel unloadLevel, Remove<T> remove)
        {
            _remove = remove;
            _unloadLevel = unloadLevel;
            _unloadLevel.Listen(Dispose);
        }

        /// <summary>
        /// Needs Listen to have run first, since it calls the stored remove callback and unload
        /// signal.
        /// </summary>
        public void Dispose()
        {
            Update = null;
            _remove.Invoke(Uid);
            _unloadLevel.Unlisten(Dispose);
        }
    }
}
