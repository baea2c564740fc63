/*
 * Downloadable asset holding the list of station configs. Inject must run before the recipes and
 * upgrades have their Items set. Find looks a station up by Uid, and Sort reorders the list by
 * Uid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;
using Survival01;
using Things.Models;


namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Stations", fileName = "Stations")]
    public class Stations : DownloadableScriptableObject
    {
        /// <summary>
        /// FormerlySerializedAs keeps data saved under the old field name "_stations" loading into
        /// List.
        /// </summary>
        [FormerlySerializedAs("_stations")] public List<Station> List;
            
        public Station Find(string station)
        {
        

            // Null when no station has this Uid; SingleOrDefault throws if two stations share it.
            return List.SingleOrDefault(x => x.Uid == station);
        }

        public void Inject(Items db)
        {
            foreach (var station in List)
            {
                foreach (var recipe in station.Recipes)
                {
                    recipe.Inject(db);
                }
                foreach (var upgrade in station.Upgrades)
                {
                    upgrade.Inject(db);
                }
            }
        }

        public void Sort()
        {
            List = List.OrderBy(x => x.Uid).ToList();
        }

        public override void Clear()
        {
            List.Clear();
        }
    }
}
