/*
 * Wraps MovementController.Settings in a ScriptableObject asset created from Unity's asset menu
 * and exposes it read-only.
 */
using UnityEngine;

namespace Survival.Controllers
{
    [CreateAssetMenu(menuName = "Survival/MovementControllerSettings", fileName = "MovementControllerSettings")]
    public class MovementControllerSettings : ScriptableObject
    {
        [SerializeField] private MovementController.Settings _settings;
        public MovementController.Settings Settings => _settings;
    }

}
