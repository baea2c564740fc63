/*
 * Serializable recipe data: timing, cost, experience and display fields, a result and its
 * ingredients. Ingredients has no initializer and may be null, which Items.Inject treats as empty.
 */
using System;

namespace Things.Models
{
    [Serializable]
    public class Recipe
    {
        public string Uid;
        public string Type;
        public string Requirement;
        public string Icon;
        public int Level;
        public int Order;
        public bool IsVisible = true;
        public int Time;
        public int SpeedUpTime;
        public int UnlockCost;
        public int Exp;
        public int Rating;
        public Ingredient Result;
        public Ingredient[] Ingredients;
    }
}
