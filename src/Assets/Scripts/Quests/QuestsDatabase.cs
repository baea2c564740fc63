/*
 * Holds the serialized list of quest definitions and offers lookup by uid, event-quest filtering
 * and resolution of reward items.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/QuestsDatabase", fileName = "QuestsDatabase")]
	public class QuestsDatabase : DownloadableScriptableObject
	{
		[UnityEngine.Serialization.FormerlySerializedAs("_quests")]
		[SerializeField]
		private List<Quest> _quests;

		public Quest[] GetAll()
		{
			return _quests.ToArray();
		}

		public override void Clear()
		{
			_quests.Clear();
		}

		public Quest Get(string uid)
		{
			// Returns null when no quest matches; SingleOrDefault throws if two quests share a
			// uid.
			return _quests.SingleOrDefault(f => f.Uid == uid);
		}

		public List<Quest> GetEventQuests()
		{
			return _quests.FindAll(x => !string.IsNullOrEmpty(x.EventStart));
		}

		/// <summary>
		/// Fills in each reward's Item from the item database, so it must run before Item is read.
		/// </summary>
		public void Inject(Items itemDb)
		{
			foreach(var quest in _quests)
			{
				foreach (var reward in quest.Rewards)
				{
					reward.Item = itemDb.Get(reward.Thing);
				}
			}
		}
	}
}
