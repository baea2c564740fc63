/*
 * Keeps a registry of Observable instances keyed first by value type and then by string id, so one
 * id can exist separately for different types. GetObserver creates and registers an entry on first
 * request and returns the shared one afterwards: two calls to GetObserver<DayState>("Day") give
 * the same object. Entries that dispose on scene change listen to the unload signal and are
 * removed through Remove when it fires.
 */
using System;
using System.Collections.Generic;
using LoadLevelManager.Signals;
using Observer.Interfaces;
using Observer.Models;
using UnityEngine;

namespace Observer
{
    public class ObserverManager
    {
        private readonly UnloadLevel _unLoadLevel;
        private Action _remove;

        public ObserverManager(UnloadLevel unLoadLevel)
        {
            _unLoadLevel = unLoadLevel;
        }

        private Dictionary<Type, Dictionary<string, object>> _typesObservable = new Dictionary<Type, Dictionary<string, object>>();

        /// <summary>
        /// Passed by ref so that on a duplicate id the caller's variable is swapped for the
        /// instance already registered; the new one is dropped without being listened.
        /// </summary>
        public void RegisterObservable<T>(ref Observable<T> obj)
        {
            var uid = obj.Uid;
            if (_typesObservable.ContainsKey(typeof(T)))
            {
                var item = _typesObservable[typeof(T)];
                
                if (item.ContainsKey(uid))
                {
                    Debug.LogWarning("[ObserverManager] Dublicate key added: " + uid);
                    var iobj = item[uid];
                    obj = (Observable<T>) iobj;
                    return;
                }
                else
                    item.Add(uid, obj);
            }
            else
            {
                var dic = new Dictionary<string, object> {{uid, obj}};
                _typesObservable.Add(typeof(T), dic);
            }

            // Only newly added entries reach this line, since the duplicate branch returns early.
            if (obj.DisposeInNewScene) obj.Listen(_unLoadLevel, Remove<T>);
        }

        public IObserverLite<T> GetObserver<T>(string uid)
        {
            if (!_typesObservable.ContainsKey(typeof(T)) || !_typesObservable[typeof(T)].ContainsKey(uid))
            {
                var obj = new Observable<T>(uid);
                RegisterObservable(ref obj);    
            }
            
            return (IObserverLite<T>) _typesObservable[typeof(T)][uid];
        }

        /// <summary>
        /// Called from Observable.Dispose; the per-type dictionary stays even when it becomes
        /// empty.
        /// </summary>
        private void Remove<T>(string uid)
        {
            var itemDictionary = _typesObservable[typeof(T)];
            itemDictionary.Remove(uid);
        }
    }
}
