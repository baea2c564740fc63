/*
 * Holds a boat's UI sprite and runtime uid, exposing the sprite's name as Icon, which needs the
 * sprite assigned. OnDestroyed forwards to any Disposed subscribers.
 */
using System;
using Construct.Intereface;
using UnityEngine;

namespace Survival.Components
{
    public class UIBoatComponent : MonoBehaviour, IDestroyable
    {
        [SerializeField] 
        private Sprite _sprite;
        
        [SerializeField]
        private string _station;

        public string Icon => _sprite.name;
        
        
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
