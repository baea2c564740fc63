/*
 * Moves a floating item's height each frame through three motions: a slow bob between -0.05 and
 * 0.05 while idle, a sink after a collision starts, and a rise after it ends. The collision
 * callbacks only set the _down and _up flags, and Update reads those flags to pick the motion.
 * DoPause freezes all movement.
 */
using UnityEngine;

namespace Survival.Components
{
    public class FloatingItemComponent : MonoBehaviour
    {
        private bool _isPause;
        
        
        public bool IsFloating { get; set; }

        public bool IsActive => gameObject.activeSelf;

        public Vector3 Position
        {
            get => transform.localPosition;
            set => transform.localPosition = value;
        }
        
        
        /// <summary>
        /// Bobbing speed in units per second. Its sign flips at the band edges, which reverses the
        /// direction of travel.
        /// </summary>
        private float _plusDelta = -0.04f;
        private bool _down;
        private bool _up;

        /// <summary>
        /// Rise speed in units per second. SwimDown uses twice this, so with 0.3 an item sinks at
        /// 0.6 per second.
        /// </summary>
        private float _speedSwim = 0.3f;

        public void Init()
        {
            transform.position = new Vector3(transform.position.x, -0.07f, transform.position.z);
        }
        
        private void Update()
        {
            if(_isPause)
                return;
            
            // Bobbing runs only while neither collision flag is set, so it never mixes with a sink
            // or rise.
            if(!_up && !_down)
                SwingOnWaves();
            
            if(_down)
                SwimDown();

            if (_up)
                SwimUp();
        }

        private void SwimUp()
        {
            var distanceNow = transform.position.y;
            distanceNow += _speedSwim * Time.deltaTime;
            transform.position = new Vector3(transform.position.x, distanceNow, transform.position.z);

            // Rising stops just under the surface. With both flags then false, Update falls back
            // to bobbing.
            if (distanceNow > -0.01f)
                _up = false;
        }

        private void SwimDown()
        {
            var distanceNow = transform.position.y;
            distanceNow += -2f * _speedSwim * Time.deltaTime;
            transform.position = new Vector3(transform.position.x, distanceNow, transform.position.z);

            // Sinking stops once below -0.75; from the Init height of -0.07 at 0.6 per second that
            // takes about 1.1 seconds.
            if (distanceNow < -0.75f)
                _down = false;
        }

        private void SwingOnWaves()
        {
            var distanceNow = transform.position.y;
            distanceNow += _plusDelta * Time.deltaTime;
            transform.position = new Vector3(transform.position.x, distanceNow, transform.position.z);

            if (distanceNow < -0.05f || distanceNow > 0.05f)
                _plusDelta = -_plusDelta;
        }

        public void DoPause(bool onPause)
        {
            _isPause = onPause;
        }

        private void OnCollisionEnter(Collision other)
        {
            _down = true;
            _up = false;
        }

        private void OnCollisionExit(Collision other)
        {
            _down = false;
            _up = true; 
        }
    }
}
