/*
 * Serializable station recipe: ingredients consumed, results produced, duration and type. Inject
 * fills each ingredient's Item from the Items database, and CanCreate checks whether a set of
 * cells holds enough of every consumed thing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Things.Models;
using Containers.Models;

namespace Survival.Models
{
    [Serializable]
    public class StationRecipe
    {
        public enum Type
        {
            Normal,
            Premium
        }

        public int Level;

        public int Duration = 120;

        public int SpeedUpTime;

        public Ingredient[] Consume;

        public Ingredient[] Result;

        public Type RecipeType;
        
        public void Inject(Items db)
        {
            foreach (var consume in Consume)
            {
                consume.Item = db.Get(consume.Thing);
            }

            foreach (var result in Result)
            {
                result.Item = db.Get(result.Thing);
            }
        }

        /// <summary>
        /// Quantities are first summed per thing uid across all cells; for example, two cells of
        /// one thing holding 3 and 4 give 7, which meets an Amount of 5. Each Consume entry is then
        /// checked on its own against that total, so two entries for the same thing are not added
        /// together. An empty Consume list always returns true.
        /// </summary>
        public bool CanCreate(Cell[] cells)
        {
            var dict = new Dictionary<string, int>();


            foreach (var cell in cells)
            {
                if (cell.Thing != null)
                {
                    var name = cell.Thing.Uid.Uid;

                    if (dict.ContainsKey(name))
                        dict[name] += cell.Quantity;
                    else
                        dict.Add(name, cell.Quantity);
                }
                

            }

            foreach (var consume in Consume)
            {
                var name = consume.Thing.Uid;
                if (!dict.ContainsKey(name)) return false;
                if (dict[name] < consume.Amount) return false;
            }

            return true;
        }
    }
}
