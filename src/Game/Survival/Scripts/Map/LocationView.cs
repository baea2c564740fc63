/*
 * Base view for a map location. It exposes a marker sprite, the world position of its prefab
 * transform and an abstract uid, and it shows or hides itself through an IsEnabled animator bool.
 */
using System;
using Acme.Gui.Abstractions;
using UnityEngine;

namespace Survival.Map
{
    public abstract class LocationView : AbstractPanel
    {
        [SerializeField]
        private Sprite _markerSprite;

        [SerializeField]
        private Transform _prefab;

        [SerializeField]
        private Animator _canvasAnimator;

        public Sprite MarkerSprite => _markerSprite;

        public Vector3 GetPosition()
        {
            return _prefab.position;
        }

        public abstract string Uid { get; }

        /// <summary>
        /// The base version ignores the action. Subclasses override it to wire their buttons.
        /// </summary>
        public virtual void Listen(Action action)
        {
        }
        
        public void SetState(bool state)
        {
            // The parameter is looked up by name on each call.
            _canvasAnimator.SetBool("IsEnabled", state);
        }
    }
}
