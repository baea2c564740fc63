/*
 * Serializable map-marker settings for an island type: icon and marker names plus an IconScale.
 */
using System;
using Survival.Collections;

namespace Survival.Islands.Data
{
    [Serializable]
    public class MarkerData
    {
        public IslandTypes Type;
        public string Icon;
        public string Marker;
        public IconScale Scale;

        /// <summary>
        /// Builds a new instance on each access, with Normal scale and Type left at its default.
        /// </summary>
        public static MarkerData Default => new MarkerData
        {
            Icon = "map_marter_modern_06",
            Scale = IconScale.Normal,
            Marker = "map_marter_modern_04"
        };

        /// <summary>
        /// Large maps to 0.75; Normal and any other value map to 0.5.
        /// </summary>
        public float ScaleFloat
        {
            get
            {
                var scale = 0.5f;
                switch (Scale)
                {
                    case IconScale.Large:
                        scale = 0.75f;
                        break;
                }
                return scale;
            }
        }
    }
}
