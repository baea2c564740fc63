/*
 * Asset holding status settings and respawn presets per RespawnType, each with health, hunger,
 * thirst and a dublon cost.
 */
using System;
using System.Linq;
using static Survival.Scales.Statuses.Status;
using Save;
using UnityEngine;


namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/StatusesSettings", fileName = "StatusesSettings")]
    public class StatusesSettings : ScriptableObject
    {
        [Serializable]
        public class Respawn
        {
            public RespawnType Type;

            public float Health;

            public int Hunger;

            public int Thirst;

            public int DublonCost;
        }

        [SerializeField] private Settings[] _settings;

        [SerializeField] private Respawn[] _respawns;
        [SerializeField] private Respawn[] _paidRespawns;

        public Settings[] Settings
        {
            get { return _settings; }
        }

        public Respawn[] RespawnsSettings
        {
            get { return _respawns; }
        }

        /// <summary>
        /// Searches only _respawns, not _paidRespawns. When no entry matches, it logs an error and
        /// returns null, so callers must handle null.
        /// </summary>
        public Respawn GetRespawn(RespawnType type)
        {
            var respawn = _respawns.FirstOrDefault(x => x.Type == type);
            if (respawn == null)
            {
                Debug.LogErrorFormat("[{0}] can't find RespawnType.{1}",GetType(),type);
            }
            return respawn;
        }
    }
}
