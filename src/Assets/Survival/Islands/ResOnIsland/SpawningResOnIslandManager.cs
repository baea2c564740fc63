/*
 * Spawns gatherable resources on an island and runs their gathering, in two sets whose lists and
 * arrays share an index. Create places entries from ResOnIslandData on the environment's spots,
 * restoring saved spots and usage. CreateResFromObjectsOnScene adopts resource objects already in
 * the scene near the island, using the "Environment" entry. Each gatherable object gets a marker
 * whose press walks the player up, then either counts a click or presses the activity button when
 * a tool is needed. Depletion stores the world time for respawn after RespawnHours, and Destroy
 * releases markers, spawned objects, prefabs and subscriptions.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Survival.Islands.ResOnIsland.Model;
using UnityEngine;
using Zenject;
using DropContainers01.Resource;
using System.Linq;
using ResourceManager;
using Survival.Activities;
using Survival.Islands.Data;
using Survival.Islands.IslandDrop;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using Observer.Interfaces;

namespace Survival.Islands.ResOnIsland
{
	public class SpawningResOnIslandManager
	{
		/// <summary>
		/// Prefix of both save keys; SaveRes and LoadRes append the island uid, plus ".2" for the
		/// scene-object set.
		/// </summary>
		private const string SAVE_KEY = "saved.resonisland.with.time";
		// Дистанция при авто-подходе плеера к ресурсу для сбора
		private const float AUTO_MOVE_DISTANCE = 1.7f;
		// Дистанция при авто-подходе плеера к камню или дереву (для добычи)
		public const float AUTO_MOVE_DISTANCE_FOR_BIG_RES = 3.5f;

		private readonly ResOnIslandData _data;
		private readonly ResOnIslandPrefabs _prefabs;
		private readonly Markers.Signals.ListenMarker _listenMarker;
		private readonly Markers.Signals.UnlistenMarker _unlistenMarker;
		private readonly EventMessage _eventMessage;
		private readonly AddItem _addItem;

		private readonly IDataService _dataService;
		private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;
		private readonly PickaxeHit _pickaxeHit;
		private readonly Movement _movement;
		private readonly AutoMove _autoMove;
		private readonly ActivityController _activityController;

		private readonly IslandDropData _islandDropData;
		/// <summary>
		/// Observer of the shared "WorldTime" value; its reading is stored as a destroy time and
		/// compared in HoursPassed.
		/// </summary>
		private IObserverLite<float> _currentTime;

		private readonly Other.WorldTime _worldTime;
		private readonly Containers.Controllers.StackContainer _stackContainer;

		private bool _isAnimation = true;
		/// <summary>
		/// These flags record whether PressOnObject and Unlisten are subscribed, so Unlisten
		/// removes each only once.
		/// </summary>
		private bool _pickaxeHitOn;
		private bool _unloadLevelOn;

		/// <summary>
		/// Spawned set: _resources, _resObjectsOnIsland, _markers and _clicks share one index, the
		/// resource's position in the island's list. A depleted slot has a null object and a null
		/// marker.
		/// </summary>
		private List<Res> _resources;

		private List<GameObject> _resObjectsOnIsland;
		private Markers.Models.Marker[] _markers;

		private int[] _clicks;
		private string _islandIndex;
		private SavedResources _savedRes;

		/// <summary>
		/// Scene-object set: the Existing arrays share the index of the filtered overlap list built
		/// in CreateResFromObjectsOnScene. _savedExistingRes.DestroyTime is matched to objects by
		/// that same position.
		/// </summary>
		private SavedResources _savedExistingRes;
		private List<GameObject> _resObjectsOnIslandExisting;
		private Markers.Models.Marker[] _markersForExisting;
		private List<Res> _existingResources;
		private int[] _clicksForExisting;
		private int[] _remainingResForExisting;
		/// <summary>
		/// Per-type tally of adopted scene objects, checked against IslandDropData's maximum for
		/// the island.
		/// </summary>
		private List<IslandDropModel.EnvieronmentRes> _countCreatedRes;

		/// <summary>
		/// Types approached to the larger auto-move distance, 3.5 instead of 1.7.
		/// </summary>
		private static readonly ResType[] BIG_RES = {
			ResType.Bauxite,
			ResType.Copper,
			ResType.Iron,
			ResType.Plumbum,
			ResType.Oil,
			ResType.Sulfur,
			ResType.Water
		};

		public SpawningResOnIslandManager(
			ResOnIslandData data,
			ResOnIslandPrefabs prefabs,
			Markers.Signals.ListenMarker listenMarker,
			Markers.Signals.UnlistenMarker unlistenMarker,
			EventMessage eventMessage,
			AddItem addItem,
			IDataService dataService,
			LoadLevelManager.Signals.UnloadLevel unloadLevel,
			PickaxeHit pickaxeHit,
			Movement movement,
			Containers.Controllers.StackContainer stackContainer,
			AutoMove autoMove,
			ActivityController activityController,
			IslandDropData islandDropData,
			Observer.ObserverManager observerManager,
			Other.WorldTime worldTime
			)
		{
			_data = data;
			_prefabs = prefabs;
			_listenMarker = listenMarker;
			_unlistenMarker = unlistenMarker;
			_eventMessage = eventMessage;
			_addItem = addItem;

			_dataService = dataService;
			_unloadLevel = unloadLevel;
			_pickaxeHit = pickaxeHit;
			_movement = movement;
			_autoMove = autoMove;
			_activityController = activityController;
			_islandDropData = islandDropData;
			_worldTime = worldTime;
			_stackContainer = stackContainer;
			_currentTime = observerManager.GetObserver<float>("WorldTime");
		}

		// Создание ресурсов по данным из ResOnIslandData
		public void Create(IslandModel island, EnvironmentModel places)
		{
			// Subscribing before the early return lets pickaxe hits reach PressOnObject even when
			// the island has no spots. The object list is also created first, so that lookup has a
			// list to search.
			_pickaxeHit.Listen(PressOnObject);
			_pickaxeHitOn = true;
			_unloadLevel.Listen(Unlisten);
			_unloadLevelOn = true;
			_resObjectsOnIsland = new List<GameObject>();
			// With no island the previous uid is kept; the uid selects both the save keys and the
			// resource entry.
			if (island != null)
				_islandIndex = island.Index.GetUid();
			// Loading must come before placement, which reads saved spots and usage.
			LoadRes();
			if (places == null || places.GetMaxResOnIslandPlaces() == 0)
				return;
			int max = places.GetMaxResOnIslandPlaces();
			_resources = _data.GetResForIsland(_islandIndex);
			_markers = new Markers.Models.Marker[_resources.Count];

			// Only as many resources as spots are placed. For example, 6 resources on 4 spots
			// place indices 0 to 3, while _markers stays sized for all 6.
			int countRes = _resources.Count;

			if (countRes > max)
				countRes = max;
			_clicks = new int[countRes];
			bool[] placeUsed = new bool[max];
			// рандомно размещаем ресурсы на острове
			for (int i = 0; i < countRes; i++)
			{
				int num;
				// A spot saved earlier is reused so the island keeps its layout; -1 marks a slot
				// not yet placed.
				if (i < _savedRes.Places.Length && _savedRes.Places[i] != -1)
					num = _savedRes.Places[i];
				else
				{
					// A random spot that is already taken is replaced by the first free one,
					// scanning from 0.
					num = Random.Range(0, max);
					if (num < placeUsed.Length && placeUsed[num])
					{
						for (int j = 0; j < placeUsed.Length; j++)
						{
							if (!placeUsed[j])
							{
								num = j;
								break;
							}
						}
					}
					// Only the first 50 indices, the length of the saved arrays, persist their
					// spot.
					if (i < _savedRes.Places.Length)
						_savedRes.Places[i] = num;
				}

				if (i < _resources.Count)
				{
					GameObject obj = 
						CreateResOnPlace(places.GetPlaceForResOnIsland(num), _resources[i]);
					_resObjectsOnIsland.Add(obj);

					// Runs before the marker decision, so a resource whose respawn time has passed
					// gets its Used count reset and a marker again.
					RespawnObject(i);

					// A resource used fewer than SummaryResForTake times gets a marker. Otherwise
					// its ResChangerView, if any, is acted on and no marker is created.
					if (i < _savedRes.Used.Length && i < _resources.Count && 
						_savedRes.Used[i] < _resources[i].SummaryResForTake)
					{
						CreateResMarker(obj, i);
					}
					else
					{
						var chager = obj.GetComponent<ResChangerView>();
						if (chager != null)
							chager.Act();
					}
					if (num < placeUsed.Length)
						placeUsed[num] = true;
				}
			}
			// Saves newly chosen spots and any respawn resets.
			SaveRes();
		}

		/// <summary>
		/// Instantiates the type's prefab under the spot with a random uniform scale of 0.85 to
		/// 1.15 and a random yaw. If a ray within 50 units hits the Island layer below, the object
		/// is dropped 0.35 under the hit point. It is then tagged with the tool and type that
		/// clicks and lookups read later.
		/// </summary>
		private GameObject CreateResOnPlace(Transform place, Res res)
		{
			GameObject obj = Object.Instantiate(_prefabs.GetPrefab(res.Type), place, false);
			float random = Random.Range(0.85f, 1.15f);
			obj.transform.localScale = new Vector3(random, random, random);
			int randomY = Random.Range(0, 360);
			obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x, randomY, obj.transform.eulerAngles.z);
			if (Physics.Raycast(obj.transform.position, Vector3.down * 50f, out RaycastHit hit, 50f, LayerMask.GetMask("Island")))
				obj.transform.position = hit.point + Vector3.down * 0.35f;
			var containerMarker = obj.AddComponent<ResOnIslandComponentMarker>();
			containerMarker.Tool = res.Tools;
			containerMarker.Type = res.Type;
			return obj;
		}

		ResOnIslandComponentMarker[] GetResComponents(Transform parent)
		{
			return parent.GetComponentsInChildren<ResOnIslandComponentMarker>();
		}

		/// <summary>
		/// Adopts resource objects already in the scene within 70 units of islandCenter, giving
		/// each surviving one the ResOnIsland layer and a marker. Their gathering rules come from
		/// the "Environment" entry.
		/// </summary>
		public void CreateResFromObjectsOnScene(string islandIndex, Vector3 islandCenter)
		{
			_existingResources = _data.GetResForIsland("Environment");
			var overlaps = Physics.OverlapSphere(islandCenter, 70f, LayerMask.GetMask("ResOnIslandExisting"));
			var objs = overlaps.ToList();

			// These arrays are sized from the unfiltered hit count, which is never smaller than
			// the filtered list used for indexing below. Slots of skipped objects stay null or
			// zero.
			_markersForExisting = new Markers.Models.Marker[objs.Count];
			_clicksForExisting = new int[objs.Count];
			_remainingResForExisting = new int[objs.Count];
			_resObjectsOnIslandExisting = new List<GameObject>(new GameObject[objs.Count]);
			// Scene objects within 1.8 units of a spawned resource are destroyed here and dropped
			// from the list.
			objs = DeleteOverlayWithRes(objs);
			_countCreatedRes = new List<IslandDropModel.EnvieronmentRes>();

			for (int i = 0; i < objs.Count; i++)
			{
				var objType = objs[i].GetComponent<ResOnIslandComponentMarker>();
				if (objType == null)
				{
					Debug.LogError($"Срочно добавьте {nameof(ResOnIslandComponentMarker)} на {objs[i].name}");
					continue;
				}
				var res = _existingResources.Find(x => x.Type == objType.Type);
				if (res == null)
				{
					Debug.LogError($"Срочно добавьте {objType.Type} в таблицу ResOnIsland в поле Environment");
					continue;
				}
				// Must run before the tally lookup below, because GetCurrentAmountCreatedRes adds
				// the missing entry for a new type. With a maximum of 2, the third object of a
				// type is destroyed.
				if (ResIsExcess(islandIndex, objType.Type))
				{
					Object.Destroy(objs[i].gameObject);
					continue;
				}
				var envirinmentRes = _countCreatedRes.Find(x => x.ResType == objType.Type);
				// Counted before the respawn check, so an object still waiting to respawn takes up
				// a slot of the type's maximum.
				envirinmentRes.ResAmount++;
				// A destroy time of 0 means never depleted. Otherwise the object is kept only once
				// RespawnHours have passed, which also clears its time.
				if (i < _savedExistingRes.DestroyTime.Length && _savedExistingRes.DestroyTime[i] != 0 && !RespawnExistingObject(i, res))
				{
					Object.Destroy(objs[i].gameObject);
					continue;
				}
				objType.Tool = res.Tools;
				// Moving it to ResOnIsland takes it out of this method's own search layer and into
				// the layer CheckOverlayWithRes tests against.
				objs[i].gameObject.layer = LayerMask.NameToLayer("ResOnIsland");
				_resObjectsOnIslandExisting[i] = objs[i].gameObject;
				// The remaining count is not saved, so every adoption starts a kept object at full
				// SummaryResForTake.
				_remainingResForExisting[i] = res.SummaryResForTake;
				CreateResExistingMarker(objs[i].gameObject, i, objType.Type);

			}
		}

		/// <summary>
		/// True when the tally for the type has already reached IslandDropData's maximum for this
		/// island.
		/// </summary>
		bool ResIsExcess(string islandIndex, ResType type)
		{
			int currentAmount = GetCurrentAmountCreatedRes(type);
			int max = _islandDropData.GetMaxResByType(islandIndex, type);
			return currentAmount >= max;

		}

		int GetCurrentAmountCreatedRes(ResType type)
		{
			var envirinmentRes = _countCreatedRes.Find(x => x.ResType == type);
			if (envirinmentRes == null)
			{
				_countCreatedRes.Add(new IslandDropModel.EnvieronmentRes(type));
				return 0;
			}
			return envirinmentRes.ResAmount;
		}

		List<Collider> DeleteOverlayWithRes(List<Collider> objs)
		{
			var newObjs = new List<Collider>();
			for (int i = 0; i < objs.Count; i++)
			{
				if (!CheckOverlayWithRes(objs[i].gameObject))
				{
					newObjs.Add(objs[i]);
				}
			}

			return newObjs;
		}

		/// <summary>
		/// Destroys the object when any ResOnIsland collider lies within 1.8 units of it.
		/// </summary>
		private bool CheckOverlayWithRes(GameObject existingObj)
		{
			var overlaps = Physics.OverlapSphere(existingObj.transform.position, 1.8f, LayerMask.GetMask("ResOnIsland"));
			if (overlaps.Length > 0)
			{
				Object.Destroy(existingObj);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Each marker's callback captures its index and type, so a press routes back to this
		/// object's slots.
		/// </summary>
		void CreateResExistingMarker(GameObject obj, int index, ResType type)
		{
			var marker = new Markers.Models.Marker(obj.GetInstanceID().ToString(), "icon_box",
				obj.transform.position + Vector3.up * 1.25f, 7f, Color.white, Color.white, false, true, false,
				() => PressOnExistingMarker(index, type));
			_listenMarker.Fire(marker);
			_markersForExisting[index] = marker;
		}


		/// <summary>
		/// Passes when the resource needs no tool or the stack container holds that ThingUse.
		/// Otherwise it fires an alert with the ThingUse name and fails.
		/// </summary>
		bool IsExistingTool(ResType type, bool fromExisting)
		{
			Things.Enums.ThingUse toolUse = GetThingUse(type, fromExisting);
			if (toolUse == Things.Enums.ThingUse.None || _stackContainer.ContainsThingUse(toolUse))
				return true;
			_eventMessage.Fire(toolUse.ToString(), EventMessageType.Alert);
			return false;
		}

		/// <summary>
		/// Tools is parsed as a ThingUse name. An unknown type, or a null or unparsable name,
		/// yields None, which callers treat as needing no tool.
		/// </summary>
		Things.Enums.ThingUse GetThingUse(ResType type, bool fromExisting)
		{
			var res = fromExisting
				? _existingResources.Find(x => x.Type == type)
				: _resources.Find(x => x.Type == type);
			if (res == null)
				return Things.Enums.ThingUse.None;
			try
			{
				var tool = (Things.Enums.ThingUse)System.Enum.Parse(typeof(Things.Enums.ThingUse), res.Tools);
				return tool;
			}
			catch
			{
				return Things.Enums.ThingUse.None;
			}
		}

		void PressOnExistingMarker(int index, ResType type)
		{
			// An index outside the object list only unregisters its marker, if that index has one.
			if (index < 0 || index >= _resObjectsOnIslandExisting.Count)
			{
				if (index < 0 || index >= _markersForExisting.Length)
					return;
				var m = _markersForExisting[index];
				_unlistenMarker.Fire(m);
				return;
			}
			var obj = _resObjectsOnIslandExisting[index];
			if (obj == null)
				return;
			if (!IsExistingTool(type, true))
				return;
			float distance = (obj.transform.position - _movement.transform.position).magnitude;
			float distanceForAutoMove = GetDistanceForAutoMove(type);
			// With no tool, the player is walked up when farther than the approach distance and
			// the click is counted directly. With a tool, the activity controller's first button
			// is pressed instead, and this path counts no click itself.
			if (GetThingUse(type, true) == Things.Enums.ThingUse.None)
				if (distance > distanceForAutoMove)
					_autoMove.Fire(obj.transform, distanceForAutoMove, AUTO_MOVE_DISTANCE_FOR_BIG_RES, () => OpenExistingMarker(index, type));
				else
					OpenExistingMarker(index, type);
			else
			{
				if (distance > distanceForAutoMove)
					_autoMove.Fire(obj.transform, distanceForAutoMove, AUTO_MOVE_DISTANCE_FOR_BIG_RES, OnEndMove);
				else
					OnEndMove();
			}
		}

		void OnEndMove()
		{
			_activityController.PressButton(0);
		}

		/// <summary>
		/// Counts a click, and on every HitsForTake-th click grants one random drop and uses up one
		/// remaining take. At zero takes it saves the destroy time, removes and nulls the marker so
		/// further clicks return early, and triggers the view changer and animator. With
		/// HitsForTake 2 and SummaryResForTake 3, the sixth click depletes the object.
		/// </summary>
		private void OpenExistingMarker(int index, ResType type)
		{
			if (_markersForExisting[index] == null)
				return;
			Debug.Log("Click on" + index);
			var currentRes = _existingResources.Find(x => x.Type == type);
			_clicksForExisting[index]++;
			if (_clicksForExisting[index] >= currentRes.HitsForTake)
			{
				_clicksForExisting[index] = 0;
				DropContainers01.Resource.DropContainers.ItemWithQuantity res = currentRes.GetRandomRes();
				_addItem.Fire(res.Item, res.Quantity);
				_remainingResForExisting[index]--;
				if (_remainingResForExisting[index] <= 0)
				{
					if (index < _savedExistingRes.DestroyTime.Length)
						_savedExistingRes.DestroyTime[index] = _currentTime.Value;
					SaveRes();
					var m = _markersForExisting[index];
					_unlistenMarker.Fire(m);
					var chager = _resObjectsOnIslandExisting[index].GetComponent<ResChangerView>();
					if (chager != null)
						chager.Act();

					ResAnimator resAnimator = _resObjectsOnIslandExisting[index].GetComponent<ResAnimator>();
					if (resAnimator != null)
						resAnimator.Show();

					_markersForExisting[index] = null;
				}
			}
		}

		float GetDistanceForAutoMove(ResType type)
		{
			return BIG_RES.Contains(type) ? AUTO_MOVE_DISTANCE_FOR_BIG_RES : AUTO_MOVE_DISTANCE;
		}

		private void CreateResMarker(GameObject obj, int index)
		{
			var marker = new Markers.Models.Marker(obj.GetInstanceID().ToString(), "icon_box",
				obj.transform.position + Vector3.up * 1.25f, 7f, Color.white, Color.white, false, true, false,
				() => PressOnMarker(index));
			_listenMarker.Fire(marker);
			_markers[index] = marker;
		}

		/// <summary>
		/// Unregisters every marker of both sets but destroys only spawned objects; adopted scene
		/// objects stay in the scene.
		/// </summary>
		public void Destroy()
		{
			if (_markers != null)
				for (int i = 0; i < _markers.Length; i++)
				{
					if (_markers[i] != null)
						_unlistenMarker.Fire(_markers[i]);
				}

			if (_resObjectsOnIsland != null)
				foreach (var obj in _resObjectsOnIsland)
				{
					if (obj)
					{
						string path = obj.name;
						// Clone names look like "Copper(Clone)", so the text before '(' is the
						// type name GetPath uses to unload the prefab.
						path = path.Split('(')[0];
						Object.Destroy(obj);
						_prefabs.Dispose(path);
					}
				}
			if (_markersForExisting != null)
				for (int i = 0; i < _markersForExisting.Length; i++)
				{
					if (_markersForExisting[i] != null)
						_unlistenMarker.Fire(_markersForExisting[i]);
				}
			Unlisten();
		}

		/// <summary>
		/// Also registered as the UnloadLevel listener, so unloading the level drops both
		/// subscriptions; the flags make repeat calls do nothing.
		/// </summary>
		private void Unlisten()
		{
			if (_pickaxeHitOn)
			{
				_pickaxeHit.Unlisten(PressOnObject);
				_pickaxeHitOn = false;
			}
			if (_unloadLevelOn)
			{
				_unloadLevel.Unlisten(Unlisten);
				_unloadLevelOn = false;
			}
		}

		/// <summary>
		/// Same flow as PressOnExistingMarker, but for a spawned resource. The index comes from the
		/// marker callback, and markers exist only for placed indices.
		/// </summary>
		private void PressOnMarker(int index)
		{
			var obj = _resObjectsOnIsland[index];
			if (obj == null)
				return;
			if (!IsExistingTool(_resources[index].Type, false))
				return;
			float distance = (obj.transform.position - _movement.transform.position).magnitude;
			float distanceForAutoMove = GetDistanceForAutoMove(_resources[index].Type);
			if (GetThingUse(_resources[index].Type, false) == Things.Enums.ThingUse.None)
			{
				if (distance > distanceForAutoMove)
					_autoMove.Fire(obj.transform, distanceForAutoMove, 1.4f, () => OpenMarker(index));
				else
					OpenMarker(index);
			}
			else{
				if (distance > distanceForAutoMove)
					_autoMove.Fire(obj.transform, distanceForAutoMove, 1.4f, OnEndMove);
				else
					OnEndMove();
			}
		}

		/// <summary>
		/// Saves on every click, but only the Used count is persisted; _clicks restarts at zero
		/// after the next Create.
		/// </summary>
		private void OpenMarker(int index)
		{
			if (_markers[index] == null)
				return;
			Debug.Log("Click on" + index);
			_clicks[index]++;
			if (_clicks[index] >= _resources[index].HitsForTake)
				AddRes(index);
			SaveRes();
		}

		/// <summary>
		/// Handler for PickaxeHit. A hit on a spawned object counts a click through OpenMarker;
		/// otherwise the adopted set is searched by instance id.
		/// </summary>
		public void PressOnObject(GameObject obj)
		{
			_isAnimation = false;
			int index = _resObjectsOnIsland.FindIndex(x => x != null && x.GetInstanceID() == obj.GetInstanceID());
			if (index != -1)
			{
				OpenMarker(index);
			}
			else
			{
				index = _resObjectsOnIslandExisting.FindIndex(x => x != null && x.GetInstanceID() == obj.GetInstanceID());
				if (index != -1)
				{
					var objRes = _resObjectsOnIslandExisting[index].GetComponent<ResOnIslandComponentMarker>();
					OpenExistingMarker(index, objRes.Type);
				}
			}
		}

		/// <summary>
		/// Unlike PressOnObject, this goes through PressOnMarker, so the tool check and the
		/// approach walk apply.
		/// </summary>
		private void FindMarker(GameObject obj)
		{
			if (_resObjectsOnIsland == null) return;

			int index = _resObjectsOnIsland.FindIndex(x => x != null && x.GetInstanceID() == obj.GetInstanceID());
			if (index != -1)
			{
				PressOnMarker(index);
			}
		}

		/// <summary>
		/// Nulling the object slot removes it from PressOnObject and FindMarker lookups, while the
		/// object itself stays in the scene.
		/// </summary>
		private void DisableObject(int index)
		{
			var m = _markers[index];
			_unlistenMarker.Fire(m);
			var chager = _resObjectsOnIsland[index].GetComponent<ResChangerView>();
			if (chager != null)
				chager.Act();
			_resObjectsOnIsland[index] = null;
			_markers[index] = null;
		}

		/// <summary>
		/// Grants one random drop per completed set of hits. The take that reaches
		/// SummaryResForTake disables the object and stamps the world time that respawn is measured
		/// from.
		/// </summary>
		private void AddRes(int index)
		{
			_savedRes.Used[index]++;
			_clicks[index] = 0;
			DropContainers01.Resource.DropContainers.ItemWithQuantity res = _resources[index].GetRandomRes();
			_addItem.Fire(res.Item, res.Quantity);

			if (_savedRes.Used[index] >= _resources[index].SummaryResForTake)
			{
				DisableObject(index);
				_savedRes.DestroyTime[index] = _currentTime.Value;
			}
		}

		/// <summary>
		/// Converts elapsed world time to whole in-game hours, rounded; a start time of 0 means
		/// never depleted and gives -1. For example, 300 seconds elapsed with SecondsInDay 1200 is
		/// 0.25 day, so 6 hours.
		/// </summary>
		private int HoursPassed(float startTime)
		{
			if (startTime == 0)
				return -1;
			float averageTime = (_currentTime.Value - startTime) / _worldTime.SecondsInDay;
			averageTime *= 24f;
			return Mathf.RoundToInt(averageTime);
		}

		/// <summary>
		/// Resets a resource only when it is depleted and RespawnHours in-game hours have passed
		/// since its destroy time.
		/// </summary>
		private void RespawnObject(int index)
		{
			if (_savedRes.Used[index] < _resources[index].SummaryResForTake)
				return;
			int hours = HoursPassed(_savedRes.DestroyTime[index]);
			if (hours < _resources[index].RespawnHours)
				return;
			_savedRes.Used[index] = 0;
			_savedRes.DestroyTime[index] = 0;
			SaveRes();
		}

		/// <summary>
		/// Returns whether the object may stay; on true its destroy time is cleared and saved.
		/// </summary>
		private bool RespawnExistingObject(int index, Res res)
		{
			int hours = HoursPassed(_savedExistingRes.DestroyTime[index]);
			if (hours < res.RespawnHours)
				return false;
			_savedExistingRes.DestroyTime[index] = 0;
			SaveRes();
			return true;
		}

		/// <summary>
		/// Both sets are written under separate keys and flushed together, so every caller saves
		/// both.
		/// </summary>
		private void SaveRes()
		{
			string id = SAVE_KEY + _islandIndex;
			_dataService.SetObject(id, _savedRes);
			id = SAVE_KEY + _islandIndex + ".2";
			_dataService.SetObject(id, _savedExistingRes);
			_dataService.Save();
		}

		private void LoadRes()
		{
			string id = SAVE_KEY + _islandIndex;
			if (_dataService.Has(id))
				_savedRes = _dataService.GetObject<SavedResources>(id);
			else
				_savedRes = new SavedResources();
			id = SAVE_KEY + _islandIndex + ".2";
			if (_dataService.Has(id))
				_savedExistingRes = _dataService.GetObject<SavedResources>(id);
			else
				_savedExistingRes = new SavedResources();
		}

		[System.Serializable]
		class SavedResources
		{
			/// <summary>
			/// Each array has 50 slots indexed like the sets. Places starts at -1 for unplaced
			/// slots, while Used and DestroyTime start at 0.
			/// </summary>
			public int[] Used;
			public int[] Places;
			public float[] DestroyTime;

			public SavedResources()
			{
				Used = new int[50];
				Places = new int[50];
				DestroyTime = new float[50];
				for (int i = 0; i < Places.Length; i++)
					Places[i] = -1;
			}
		}

		/// <summary>
		/// Signal carrying the GameObject that was hit; PressOnObject listens to it while
		/// subscribed.
		/// </summary>
		public class PickaxeHit : Signal<GameObject, PickaxeHit>
		{

		}
	}
}
