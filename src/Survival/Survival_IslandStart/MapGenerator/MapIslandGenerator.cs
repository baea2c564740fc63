/*
 * Drives the island map's scene objects: island buttons and their sprites, island markers, the
 * pulse animators that highlight the current quest target, and the anchor path, whose work it
 * mostly forwards to PathOnMap. Quest step signals pick an island or anchor uid to pulse, but the
 * animators only pick that uid up on the next Show(true), which also initializes the path. Island
 * slots are addressed by the order of the UIMapButton children under the island positions object,
 * so sprites, buttons and the island count all share one ordering. MapWindowManager calls Unlisten
 * before it attaches click handlers again, and it must set the camera callback before
 * SetAnchorsForDiscover runs.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Quests;
using Quests.Signals;
using Survival.Activities;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.Other;
using DefaultNamespace.Survival.StopTraining;
using UnityEngine;
using Zenject;

#endregion

namespace Survival.GlobalMap.MapView.MapGenerator
{

	public class MapIslandGenerator : MonoBehaviour
	{
		#region [Serialize]	
		public Transform FirstLocationCameraPostion;
		[SerializeField] private GameObject _islandPositions;
		[SerializeField] private PathOnMap _path;
		[SerializeField] private IslandAnimator[] _islandAnimators;
		[SerializeField] private IslandAnimator[] _anchorAnimators;
		[SerializeField] private NoIslandText _noIslandText;
		[SerializeField] private MigAnimator _migForIsland;
		[SerializeField] private MigAnimator _migForAnchor;
		[SerializeField] private GameObject _islandMarkers;
		#endregion

		#region [Private fields]	
		[Inject] private QuestSignals _questSignals;
		[Inject] private QuestsDatabase _quests;
		[Inject] private StopTrainingManager _stopTraining;

		/// <summary>
		/// One renderer per island slot, in the same child order as the island buttons; it is
		/// filled lazily by InitializeSprites.
		/// </summary>
		private SpriteRenderer[] _sprites;
		private readonly int PULSE = Animator.StringToHash("Pulse");
		private UIMapButton[] _islandButtons;
		/// <summary>
		/// Uid of the island to pulse, set from the current quest step or from
		/// MapComplexManager.PulseUid; an empty value means no island pulses.
		/// </summary>
		private string _pulseIsland;
		private IslandAnimator _islandAnimator;
		private string _pulseAnchor;
		private IslandAnimator _anchorAnimator;
		/// <summary>
		/// Cached sprite bounds; Vector2.zero means they have not been computed yet.
		/// </summary>
		private Vector2 _maxCoords = Vector2.zero;
		private Vector2 _minCoords = Vector2.zero;
		private bool _pulseOnClouds;
		private Action<Vector3> _moveCameraTo;
		#endregion
	
		#region [Unity methods]	
		private void Start()
		{
			InitializeSprites();

			Show(true);
			
			// The listener is attached after the first Show, so a step that starts later only
			// changes the pulse when the map is shown again.
			_questSignals.QuestStepStart.Listen(SetPulse);
		}

		private void InitializeSprites()
		{
			// The array may already be filled by a SetIslandSprite call made before Start.
			if (_sprites != null) return;

			var points = _islandPositions.GetComponentsInChildren<UIMapButton>();
			var length = points.Length;
			_sprites = new SpriteRenderer[length];

			for (var i = 0; i < length; i++)
			{
				var go = points[i].gameObject;
				var sr = go.GetComponent<SpriteRenderer>();
				// If the button object has no renderer of its own, the first renderer among its
				// children is used; the slot stays null when neither exists.
				if (sr == null)
					sr = go.GetComponentInChildren<SpriteRenderer>();
				_sprites[i] = sr;
			}
		}
		#endregion

		#region [Public methods]	
		public void SetMoveCametaTo(Action<Vector3> moveCameraTo)
		{
			_moveCameraTo = moveCameraTo;
		}

		/// <summary>
		/// Maps a started quest step to the map target that should pulse. When training is stopped,
		/// every pulse target is cleared. Otherwise the island target is reset, and only a step of
		/// type Island or Anchor sets a new uid from its Parameter. The anchor target is kept from
		/// earlier steps when the step has another type. A step index past the quest's list returns
		/// before PulseUid is updated.
		/// </summary>
		private void SetPulse(string questName, int step)
		{
			if (_stopTraining.IsStop)
			{
				_pulseAnchor = string.Empty;
				_pulseIsland = string.Empty;
				_pulseOnClouds = false;
				return;
			}
			
			_pulseOnClouds = questName == "Quest23";

			_pulseIsland = string.Empty;
			var quest = _quests.Get(questName);
			if (step >= quest.QuestTypes.Count)
				return;
			
			var questType = quest.QuestTypes[step].Type;
			if (questType == Quest.Type.Island)
				_pulseIsland = quest.QuestTypes[step].Parameter;
			else if (questType == Quest.Type.Anchor)
				_pulseAnchor = quest.QuestTypes[step].Parameter;

			// The island uid is published on MapComplexManager.PulseUid so that the parameterless
			// SetPulse can read it back.
			MapComplexManager.PulseUid = _pulseIsland;
		}

		/// <summary>
		/// Takes the island uid from MapComplexManager.PulseUid and leaves the anchor target as it
		/// is.
		/// </summary>
		public void SetPulse()
		{
			_pulseIsland = MapComplexManager.PulseUid;
		}

		/// <summary>
		/// Island numbers are 1-based: number 3 returns the position of child 2. A number outside
		/// the child range falls back to the first child, and an object with no children returns
		/// this generator's own position.
		/// </summary>
		public Vector3 GetIsland(Index island)
		{
			var number = island.GetNumber();
			if (_islandPositions.transform.childCount <= 0)
				return transform.position;
			if (number - 1 >= 0 && number - 1 < _islandPositions.transform.childCount)
			{
				var point = _islandPositions.transform.GetChild(number - 1);
				return point.transform.position;
			}

			var firstPoint = _islandPositions.transform.GetChild(0);
			return firstPoint.transform.position;
		}

		public Vector3 GetAnchor(int anchor)
		{
			var instance = _path.GetAnchor(anchor);
			return instance.transform.position;
		}

		public void MoveTo(int place)
		{
			_path.MoveToPlace(place);
		}

		public void InstantMoveToAnchor(int anchor, float shift = 0)
		{
			_path.InstantMoveToAnchor(anchor, shift);
		}

		public Vector3 GetPlayerPosition()
		{
			return _path.GetPlayerPosition();
		}

		/// <summary>
		/// Wires one island slot. The button array is cached on first use, while markers are looked
		/// up on every call and matched by uid. An active slot hides the pulse and then forwards
		/// the uid to onIslandClick; an inactive slot shows the no-island text at its button. The
		/// island's marker, if there is one, gets the same handler as its button.
		/// </summary>
		public void ListenIslandButtons(Action<Index> onIslandClick, int index, Index uid, bool active)
		{
			if (_islandButtons == null)
				_islandButtons = _islandPositions.GetComponentsInChildren<UIMapButton>();

			if (index < 0 || index >= _islandButtons.Length) return;

			var markers = _islandMarkers.GetComponentsInChildren<MarkerButton>();

			var marker = Array.Find(markers, (m) => m.GetIndex() == uid);

			if (active)
			{
				Action<Index> action = Index =>
				{
					HideIslandAnimator();
					onIslandClick(Index);
				};
				_islandButtons[index].Listen(action, uid);

				//Если есть маркер
				if (marker != null)
				{
					marker.GetComponent<UIMapButton>().Listen(action, uid);
				}
			}
			else
			{
				Action inactiveAction = () =>
				{
					_noIslandText.Show(_islandButtons[index].transform.position);
				};
				_islandButtons[index].Listen(inactiveAction);
				
				//Если есть маркер
				if (marker != null)
				{
					marker.GetComponent<UIMapButton>().Listen(inactiveAction);
				}
			}
		}

		/// <summary>
		/// Returns the first island, in list order, that has a marker with the same uid, or null
		/// when no island does.
		/// </summary>
		public PlaceIndex MarkerForIsland(List<PlaceIndex> islands)
		{
			var markers = _islandMarkers.GetComponentsInChildren<MarkerButton>();


			foreach (var island in islands)
			{
				var marker = Array.Find(markers, (m) => m.GetIndex() == island.Uid);
				if (marker != null) return island;
			}

			return null;
		}
		
		/// <summary>
		/// Hides every marker, then shows only the first one that matches the islands in list order
		/// and moves the island hint onto it. The hint animation plays only while that island has
		/// not been visited. With no match, all markers stay hidden.
		/// </summary>
		public void MarkerMigOn(List<PlaceIndex> islands, bool uniqueIslandIsVisited)
		{
			var markers = _islandMarkers.GetComponentsInChildren<MarkerButton>();
			foreach (var marker in markers)
			{
				marker.Visible(false);
			}

			MarkerButton curremtMarker = null;
			foreach (var island in islands)
			{
				curremtMarker = Array.Find(markers, (m) => m.GetIndex() == island.Uid);
				if (curremtMarker != null) break;
			}

			//Нет совпадений
			if (curremtMarker == null) return;

			curremtMarker.Visible(true);
			_migForIsland.SetPosition(curremtMarker.transform.position);
			if (uniqueIslandIsVisited == false)
				_migForIsland.Mig();
		}

		public int GetMaxIslands()
		{
			return _islandPositions.GetComponentsInChildren<UIMapButton>().Length;
		}

		/// <summary>
		/// Showing initializes the path before it starts the pulses. Hiding stops both pulses but
		/// keeps the pulse uids, so the next Show(true) starts them again.
		/// </summary>
		public void Show(bool show)
		{
			gameObject.SetActive(show);

			if (show)
			{
				_path.Initialiaze();

				SetIslandAnimator();
				SetAnchorAnimator();
			}
			else
			{
				HideIslandAnimator();
				HideAnchorAnimator();
			}
		}
		#endregion

		#region [Private methods]	

		private void SetIslandAnimator()
		{
			// FirstOrDefault gives null for a uid with no entry, in which case nothing pulses; an
			// empty uid returns before the old reference is replaced.
			if (string.IsNullOrEmpty(_pulseIsland)) return;
			_islandAnimator = _islandAnimators.FirstOrDefault(x => x.Uid == _pulseIsland);
			if (_islandAnimator == null) return;

			_islandAnimator.Animator.SetBool(PULSE, true);
		}

		private void HideIslandAnimator()
		{
			if (_islandAnimator == null) return;
			_islandAnimator.Animator.SetBool(PULSE, false);
		}

		private void SetAnchorAnimator()
		{
			if (string.IsNullOrEmpty(_pulseAnchor)) return;
			_anchorAnimator = _anchorAnimators.FirstOrDefault(x => x.Uid == _pulseAnchor);
			if (_anchorAnimator == null) return;

			_anchorAnimator.Animator.SetBool(PULSE, true);
		}

		private void HideAnchorAnimator()
		{
			if (_anchorAnimator == null) return;
			_anchorAnimator.Animator.SetBool(PULSE, false);
		}
		#endregion

		/// <summary>
		/// The index follows the same child order as the buttons and GetMaxIslands. The sprites are
		/// initialized here when this is called before Start.
		/// </summary>
		public void SetIslandSprite(int index, Sprite sprite)
		{
			if (_sprites == null)
			{
				InitializeSprites();
			}

			if (index < 0 || index >= _sprites.Length) return;
			_sprites[index].sprite = sprite;
		}

		public void SetVisibleAnchors(List<int> visibleAnchors)
		{
			_path.SetVisiblePoints(visibleAnchors);
		}

		/// <summary>
		/// Marks discoverable anchors with the border sprite and parks the anchor hint on the first
		/// of them. A click on any closed anchor then moves the camera to that spot and plays the
		/// hint, which needs SetMoveCametaTo to have been called first. A null or empty list
		/// changes nothing.
		/// </summary>
		public void SetAnchorsForDiscover(List<int> forDiscover, List<int> closed)
		{
			if (forDiscover == null || forDiscover.Count < 1)
				return;

			_path.SetPointsForDiscover(forDiscover);

			var positionWithFist = _path.GetAnchor(forDiscover[0]).transform.position;
			_migForAnchor.SetPosition(positionWithFist);

			Action<int> action = _ =>
			{
				_moveCameraTo(positionWithFist);
				_migForAnchor.Mig();
			};

			ListenAnchors(action, closed);
		}

		/// <summary>
		/// Takes the largest x and the largest y over all island sprites separately, so the result
		/// need not be any one island's position: islands at (2,5) and (4,1) give (4,5). This needs
		/// _sprites to be filled and non-empty. A non-zero result is cached.
		/// </summary>
		public Vector2 MaxCoords()
		{
			if (_maxCoords != Vector2.zero)
				return _maxCoords;

			_maxCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);

			for (var i = 0; i < _sprites.Length; i++)
			{
				if (_sprites[i].transform.position.x > _maxCoords.x)
				{
					_maxCoords = new Vector2(_sprites[i].transform.position.x, _maxCoords.y);
				}

				if (_sprites[i].transform.position.y > _maxCoords.y)
				{
					_maxCoords = new Vector2(_maxCoords.x, _sprites[i].transform.position.y);
				}
			}

			return _maxCoords;
		}

		/// <summary>
		/// This mirrors MaxCoords with the smallest x and y: islands at (2,5) and (4,1) give (2,1).
		/// </summary>
		public Vector2 MinCoords()
		{
			if (_minCoords != Vector2.zero)
				return _minCoords;

			_minCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);

			for (var i = 0; i < _sprites.Length; i++)
			{
				if (_sprites[i].transform.position.x < _minCoords.x)
				{
					_minCoords = new Vector2(_sprites[i].transform.position.x, _minCoords.y);
				}

				if (_sprites[i].transform.position.y < _minCoords.y)
				{
					_minCoords = new Vector2(_minCoords.x, _sprites[i].transform.position.y);
				}
			}

			return _minCoords;
		}

		public void ListenAnchors(Action<int> onClick, List<int> listeners)
		{
			_path.Listen(onClick, listeners);
		}

		/// <summary>
		/// Removes handlers from the path anchors and, once the button array has been cached, from
		/// every island button.
		/// </summary>
		public void Unlisten()
		{
			_path.Unlisten();
			if (_islandButtons == null)
				return;
			for (var i = 0; i < _islandButtons.Length; i++)
			{
				_islandButtons[i].Unlisten();
			}
		}

		/// <summary>
		/// Inspector pair that links a uid to the animator whose Pulse bool highlights that target.
		/// </summary>
		[Serializable]
		private class IslandAnimator
		{
			public string Uid;
			public Animator Animator;
		}
	}
}
