/*
 * Moves the object around a circle of _radius in the XY plane, centred on its position at Start,
 * at _speed radians per second.
 */
using UnityEngine;

namespace Other
{
    public class AnimationMoveCircle : MonoBehaviour
    {
        [SerializeField] private float _speed;
        [SerializeField] private float _radius;

        private Vector3 _temp;
        private Vector3 _position;
        
        private void Start()
        {
            _position = transform.position;
        }

        /// <summary>
        /// At time 0 the offset is (0, -_radius), so the object starts below the centre, and with a
        /// positive speed it goes clockwise; the z offset stays 0.
        /// </summary>
        private void Update()
        {
            // Simple equation for a 2d circle
            _temp.x = -Mathf.Sin(Time.time * _speed) * _radius;
            _temp.y = -Mathf.Cos(Time.time * _speed) * _radius;
            
            // Position change
            transform.position = _position + _temp;
        }
        
        
    }
}
