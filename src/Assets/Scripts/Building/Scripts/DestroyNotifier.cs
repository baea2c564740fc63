/*
 * A base for behaviours that must act when Unity destroys their object: OnDestroy calls the
 * subclass's Destroyed.
 */
using UnityEngine;

namespace DropContainers01
{
    public abstract class DestroyNotifier : MonoBehaviour
    {
        private void OnDestroy()
        {
            Destroyed();
        }

        protected abstract void Destroyed();
    }
}
