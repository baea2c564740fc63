/*
 * Describes interaction objects and the events they can run. Each object has a uid, a marker with
 * a distance, and a list of events. Each event pairs an InteractionRules value with item, picture
 * and button strings and a repeat count. A downloadable asset holds the objects and looks them up
 * by uid.
 */
using System.Collections.Generic;
using InteractionObjects.Model;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace InteractionObjects.Model
{
	[System.Serializable]
	public class EventsByRules
	{
		public InteractionRules Rule;
		public string Have;
		public string Event;
		public int Repeat;
		public string Picture;
		public string ButtonKey;

		public EventsByRules(InteractionRules rule, string have, string @event, int repeat, string picture,
			string buttonKey)
		{
			this.Rule = rule;
			this.Have = have;
			this.Event = @event;
			// A negative repeat count is stored as int.MaxValue: -1 becomes 2147483647, while 0
			// stays 0.
			this.Repeat = repeat >= 0 ? repeat : int.MaxValue;
			this.Picture = picture;
			this.ButtonKey = buttonKey;
		}
	}

	[System.Serializable]
	public class InteractionObject
	{
		public string Uid;
		public string Marker;
		public int MarkerDistance;
		public List<EventsByRules> Events;
	}

	[CreateAssetMenu(menuName = "Survival/InteractionObjects", fileName = "InteractionObjects")]
	public class InteractionObjectsModel : DownloadableScriptableObject
	{
		[FormerlySerializedAs("_objects")] [SerializeField]
		private List<InteractionObject> _objects;

		public InteractionObject Get(string uid)
		{
			// Linear search on the exact uid; if two entries share a uid, the first one wins.
			var obj = this._objects.Find(x => x.Uid == uid);
			if (obj != null)
			{
				return obj;
			}
			// An unknown uid logs an error and returns the first configured object instead of
			// null. With an empty list the indexer throws.
			Debug.LogError($"Interactable Object {uid} not found!");
			return this._objects[0];
		}
	}
}
