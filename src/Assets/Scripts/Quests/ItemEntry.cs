/*
 * Serializable quest item record whose constructor copies the key, icon, value and analyzed flag
 * from a ConditionEntry.
 */
using System;
using Quests;

namespace Assets.Scripts.Quests
{
	[Serializable]
	public struct ItemEntry
	{
		public string K; //key
		public string I; //icon
		public double V; //value
		public bool A; //isAnalized

		public ItemEntry(global::Quests.ConditionEntry entry)
		{
			this.K = entry.Key;
			this.V = entry.Value;
			this.I = entry.Icon;
			this.A = entry.IsAnalized;
		}
	}
}
