/*
 * Holds per-island resource tables. Each Res describes one gatherable resource: hits per take,
 * takes before depletion, required tool name, a weighted drop list and a respawn delay.
 * ResOnIslandData looks up an island's list by uid. When no entry matches, lookups log an error
 * and return an empty list, or a fixed four-item list for the window display.
 */
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using Things.Enums;

namespace Survival.Islands.ResOnIsland.Model
{
	[System.Serializable]

	public class Res
	{
		public ResType Type;
		public int HitsForTake;
		public int SummaryResForTake;
		public string Tools;
		public List<DropsInRes> Drops;
		public int RespawnHours;

		public Res()
		{

		}

		/// <summary>
		/// Picks a drop by weight. rand is drawn from 0 to the weight sum inclusive, and the first
		/// entry whose running total reaches it wins. For weights 3 and 1 the sum is 4, so rand 0
		/// to 3 picks the first entry and 4 picks the second. The quantity is Min to Max inclusive,
		/// because the int Range excludes its upper bound.
		/// </summary>
		public DropContainers01.Resource.DropContainers.ItemWithQuantity GetRandomRes()
		{
			int summ = 0;
			foreach (var drop in Drops)
			{
				summ += drop.Probality;
			}

			int rand = UnityEngine.Random.Range(0, summ + 1);
			int probality = 0;
			for (int i = 0; i < Drops.Count; i++)
			{
				probality += Drops[i].Probality;
				if (probality >= rand)
					return new DropContainers01.Resource.DropContainers.ItemWithQuantity(Drops[i].Item, Random.Range(Drops[i].Min, Drops[i].Max + 1));
			}

			return new DropContainers01.Resource.DropContainers.ItemWithQuantity(Drops[0].Item, Random.Range(Drops[0].Min, Drops[0].Max + 1));
		}
	}

	[CreateAssetMenu(menuName = "Islands/ResOnIsland", fileName = "ResOnIsland")]
	public class ResOnIslandData : DownloadableScriptableObject
	{
		[UnityEngine.Serialization.FormerlySerializedAs("_res")]
		[SerializeField]
		private List<ResOnIslandModel> _res;

		public List<Res> GetResForIsland(string islandIndex)
		{
			var islandModel = _res.Find(x => x.IslandIndex == islandIndex);
			if (islandModel == null)
			{
				Debug.LogError($"Не найдены ресурсы для острова {islandIndex}");
				return new List<Res>();
			}
			return islandModel.Resources;
		}

		public List<string> GetShowInWindowResForIsland(string islandIndex)
		{
			var islandModel = _res.Find(x => x.IslandIndex == islandIndex);
			if (islandModel == null || islandModel.ShowItems == null || islandModel.ShowItems.Count == 0)
			{
				Debug.LogError($"Не найдены ресурсы для острова {islandIndex}");
				return new List<string>(){
					"Fern",
					"Reed",
					"Copper",
					"Sulfur"
				};
			}
			return islandModel.ShowItems;
		}
	}
}
