/*
 * Pans a dummy transform by a scaled delta along its local axes, then pulls it back onto the
 * collider's bounding box if it left it.
 */
using UnityEngine;

namespace Survival.Views
{
    public class MapPanView : MonoBehaviour
    {
        [SerializeField]
        private float _velocity;
        [SerializeField]
        private Collider _colider;

        public void Move(Vector3 delta, Transform dummy)
        {
            dummy.Translate(delta * _velocity);

            if (!_colider.bounds.Contains(dummy.position))
            {
                dummy.position = _colider.ClosestPointOnBounds(dummy.position);
            }
        }
    }


}
