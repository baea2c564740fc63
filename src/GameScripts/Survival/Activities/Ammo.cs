/*
 * Projectile behaviour: on a trigger or collision contact with an object outside three excluded
 * layers, it freezes its own rigidbody and fires the long-range hit signal with the struck object
 * and itself.
 */
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class Ammo : MonoBehaviour
    {
        [Inject] private LongrangeHit _longrangeHit;
        private Vector3 _hitPoint;

        private void OnTriggerEnter(Collider other)
        {
            Hit(other.gameObject);  
        }

        private void OnCollisionEnter(Collision other)
        {
            Hit(other.gameObject);
        }

        private void Hit(GameObject other)
        {
            Debug.Log(other.name);
            // Contacts on the barrier, ignore-raycast and water layers return early, so the
            // projectile keeps moving through them.
            var layer = other.layer;
            if (layer == LayerMask.NameToLayer("ColliderBarier"))
                return;

            if (layer == LayerMask.NameToLayer("Ignore Raycast"))
                return;

            if (layer == LayerMask.NameToLayer("Water"))
                return;
            
            // Making the body kinematic stops physics from moving it further, leaving the
            // projectile at the hit point.
            GetComponent<Rigidbody>().isKinematic = true;
            _longrangeHit.Fire(other.gameObject, gameObject);
        }
    }
}
