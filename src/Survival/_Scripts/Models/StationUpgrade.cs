/*
 * Serializable upgrade level of a station; Inject fills each ingredient's Item from the Items
 * database.
 */
using System;
using UnityEngine;
using Things.Models;

namespace Survival.Models
{
     [Serializable]
	public class StationUpgrade
	{
	

		public int Level;

		public int ProcessCount;

		public Ingredient[] Ingredients;

		public int Dublons;

		public int TimeCoef;

		public void Inject(Items db)
		{
			foreach (var ingredient in Ingredients)
			{
				ingredient.Item = db.Get(ingredient.Thing);
			}
		}
	}
}
