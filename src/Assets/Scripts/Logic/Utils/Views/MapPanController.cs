/*
 * Each frame this reads the joystick's yaw and pitch and pans the map view relative to the dummy's
 * transform.
 */
using Acme.Joys;
using Survival.Map;
using UnityEngine;
using Zenject;

namespace Survival.Views
{
    public class MapPanController : ITickable
    {
        private readonly MapPanView _view;
        private readonly Dummy _dummy;
        private readonly JoysPlayer _joys;

        public MapPanController(MapPanView view, Dummy dummy, JoysPlayerSettings joysSettings)
        {
            _view = view;
            _dummy = dummy;
            _joys = joysSettings.Joys;
        }

        public void Tick()
        {
            // Yaw drives x and pitch drives z, both negated, so a positive yaw of 1 becomes an x
            // of -1.
            var delta = new Vector3(-_joys.Yaw.Value, 0f, -_joys.Pitch.Value);
            if (delta != Vector3.zero)
            {
                // Scaling by Time.deltaTime makes the pan speed per second rather than per frame;
                // on frames where both inputs are zero, Move is skipped entirely.
                _view.Move(delta * Time.deltaTime, _dummy.transform);
            }
        }
    }
}
