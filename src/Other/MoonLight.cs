/*
 * A NightLight that stays active and fades its Light instead of toggling the object. A day state
 * starts intensity at _maxLight and lowers it by 0.05 per second to zero. Any other state starts
 * at zero and raises it to _maxLight; with _maxLight 0.5 either fade takes 10 seconds.
 */
using Other.Enums;
using UnityEngine;

namespace Other
{
    public class MoonLight : NightLight
    {
        [Range(0.05f, 1)]
        [SerializeField]
        private float _maxLight;
        
        private Light _light;
        private DayState _stateUp;
        /// <summary>
        /// -1 means no fade is running, and Update then does nothing.
        /// </summary>
        private float _lightIntensity = -1;
  
        
        protected override void IsDayOnUpdate(DayState state)
        {
            gameObject.SetActive(true);
            if (_light == null) _light = GetComponent<Light>();
            // Without a Light component the state is not stored, so no fade starts.
            if (_light == null) return;

            _stateUp = state;
            _lightIntensity = state == DayState.Day ? _maxLight : 0;
        }


        private void Update()
        {
            if (_lightIntensity == -1 || _light == null) return;
                
            // Applied before the step, so the light shows the previous frame's value.
            _light.intensity = _lightIntensity;

            if (_stateUp == DayState.Day)
            {
                _lightIntensity -= 0.05f * Time.deltaTime;
                if (_lightIntensity <= 0)
                {
                    _lightIntensity = -1;
                    _light.intensity = 0;
                }
            }
            else
            {
                _lightIntensity += 0.05f * Time.deltaTime;
                if (_lightIntensity >= _maxLight)
                {
                    _lightIntensity = -1;
                }
            }
        }
    }
}
