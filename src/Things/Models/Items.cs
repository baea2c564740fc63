/*
 * ScriptableObject asset holding the item list and the recipe list. Lookups are linear searches
 * that give null when nothing matches. Inject must run once both lists are filled; it sets the
 * Item of each non-null recipe ingredient and result by looking up its id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Settings/Items", fileName = "Items")]
    public class Items : ScriptableObject
    {
        public List<Item> List = new List<Item>();
        public List<Recipe> Recipes = new List<Recipe>();

        public Item Get(ThingType type)
        {
            return type == null ? null : List.Find(i => i.Uid == type);
        }

        public Recipe GetRecipe(string uid)
        {
            return Recipes.Find(r => r.Uid == uid);
        }

        public Recipe GetRecipeWithResultItem(string uid)
        {
            return Recipes.Find(r => r.Result != null && r.Result.Thing == uid);
        }

        public void Inject()
        {
            // A null Ingredients array counts as empty, and the appended Result may be null, hence
            // the check below.
            foreach (var ingredient in Recipes.SelectMany(r => (r.Ingredients ?? new Ingredient[0]).Append(r.Result)))
            {
                if (ingredient != null)
                {
                    ingredient.Item = Get(ingredient.Thing);
                }
            }
        }
    }
}
