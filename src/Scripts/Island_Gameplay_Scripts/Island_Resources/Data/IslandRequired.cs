/*
 * Downloadable asset of per-island requirement models keyed by Index. GetRequirements returns null
 * when nothing matches. GetCost always returns a cost: the island's own, else the first entry's,
 * else an all-zero one, logging an error on each fallback.
 */
using System.Collections.Generic;
using Survival.Activities;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Islands/IslandRequired", fileName = "IslandRequired")]
    public class IslandRequired : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_requirements")]
        [SerializeField] private List<IslandRequiredModel> _requirements;

        public IslandRequiredModel GetRequirements(Index number)
        {
            return _requirements.Find(r => r.Index == number);
        }

        public override void Clear() => _requirements.Clear();

        public IslandRequiredModel.CostModel GetCost(Index island)
        {
            var model = _requirements.Find(r => r.Index == island);
            if (model != null)
            {
                return model.Cost;
            }

            Debug.LogError("[IslandRequired] can't find Cost for island " + island);

            // A missing island borrows the first entry's cost instead of failing.
            if (_requirements != null && _requirements.Count > 0)
                return _requirements[0].Cost;
            
            Debug.LogError("[IslandRequired] load Islands/IslandRequired. Now it is null." + island);
            // Reached only when the list is empty or null, giving zero water, food and time.
            return new IslandRequiredModel.CostModel { Water = 0, Food = 0, Time = 0};
        }
    }
}
