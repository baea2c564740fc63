/*
 * Asset with the starting backpack and belt contents and a starting dublon count; both arrays
 * start empty.
 */
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Settings/Start Ingridients", fileName = "StartIngridients")]
    public class StartIngridients : ScriptableObject
    {
        public Ingredient[] Backpack = new Ingredient[0];
        public Ingredient[] Belt = new Ingredient[0];
        public int StartDublons;
    }
}
