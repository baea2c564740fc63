/*
 * Holds a Settings object of shark movement values, with default velocity 3 and angular 6.
 */
namespace Survival.Ai.Shark
{
    public class SharkController
    {
        private readonly Settings _settings;

        public SharkController(Settings settings)
        {
            _settings = settings;
        }

        public class Settings
        {
            public float Velocity = 3;
            public float Angular = 6;
        }
    }
}
