/*
 * Holds a station name, an inspector-hidden icon name and a runtime uid. As an IDestroyable it
 * relays OnDestroyed to its Disposed subscribers, and the call does nothing when there are none.
 */
using System;
using Construct.Intereface;
using Construct.Model;
using UnityEngine;

namespace Survival.Components
{
    public class StationComponent : MonoBehaviour, IDestroyable
    {
        [HideInInspector]
        [SerializeField] 
        private string _icon;
        
        [SerializeField]
        private string _station;

        public string Icon => _icon;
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
