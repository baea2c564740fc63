/*
 * Holds a station's UI sprite, its station name and a runtime uid, exposing the sprite's name as
 * Icon. As an IDestroyable it relays OnDestroyed to any Disposed subscribers.
 */
using System;
using Construct.Intereface;
using Construct.Model;
using UnityEngine;

namespace Survival.Components
{
    public class UIStationComponent : MonoBehaviour, IDestroyable
    {
        [SerializeField] 
        private Sprite _sprite;
        
        [SerializeField]
        private string _station;

        public string Icon => _sprite.name;
        public string Station => _station;
        
        private string _uid;
        public string Uid{
            get => _uid;
            set => _uid = value;
        }

        public event Action Disposed;

        public void OnDestroyed()
        {
            Disposed?.Invoke();
        }

    }
}
