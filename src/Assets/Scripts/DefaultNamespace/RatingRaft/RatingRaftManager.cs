/*
 * Keeps a raft rating equal to the sum of the recipe Rating values of the built items, recomputed
 * from scratch each time the BuildingsChange signal delivers a new list; GetCurrentRating returns
 * the last total.
 */
using System.Collections.Generic;
using Survival.Signals;
using UnityEngine;

namespace DefaultNamespace.RatingRaft
{
    public class RatingRaftManager
    {
        private readonly Things.Models.Items _items;
        private readonly BuildingsChange _buildingsChange;
        
        private int _currentRating;

        public RatingRaftManager(Things.Models.Items items, BuildingsChange buildingsChange)
        {
            _items = items;
            _buildingsChange = buildingsChange;
            _buildingsChange.Listen(OnBuildingChange);
        }

        private void OnBuildingChange(List<string> buildedItems)
        {
            // A null list leaves the previous total untouched.
            if (buildedItems == null)
            {
                return;
            }

            var rating = 0;
            foreach (var builtItem in buildedItems)
            {
                var recipe = _items.GetRecipeWithResultItem(builtItem);

                // Built items without a producing recipe add nothing; items rated 3 and 5 plus one
                // item with no recipe give 8.
                if (recipe != null)
                {
                    rating += recipe.Rating;
                }
            }

            _currentRating = rating;
        }

        public int GetCurrentRating()
        {
            return _currentRating;
        }
        
        
    }
}
