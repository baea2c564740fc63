/*
 * Holds the map route as a list of places. Each place is an ordered chain of PathMarker
 * transforms, and its last marker carries an AnchorViewUid with the anchor number. FindPlace turns
 * anchor numbers into place indices, and the place lists are built lazily by Initialiaze or the
 * Points property. The player object is either placed at once at a fraction of a place's chain or
 * tweened along it point by point with DOTween. Meanwhile the end markers get open, border or
 * closed sprites.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.GlobalMap.MapView.Other;
using UnityEngine;


namespace Survival.GlobalMap.MapView.MapGenerator
{
	public class PathOnMap : MonoBehaviour
	{
		[SerializeField] private GameObject _player;
		[SerializeField] private Sprite _openRegion;
		[SerializeField] private Sprite _borderRegion;
		[SerializeField] private Sprite _closeRegion;
		[SerializeField] private GameObject[] _placesOnPath;

		private List<Vector3> _movePoints;
		/// <summary>
		/// End marker of each place, in the same index order as _points.
		/// </summary>
		private List<AnchorViewUid> _endPoints;
		private List<PathPoints> _points;
		/// <summary>
		/// Index in _movePoints of the point the running tween is heading to.
		/// </summary>
		private int _currentPoint;

		private List<PathPoints> Points
		{
			get
			{
				if (_points == null)
					Initialiaze();
				return _points;
			}
		}

		public GameObject GetAnchor(int anchor)
		{
			// Uses the last child transform of the place object, which need not be a PathMarker.
			var positionTransform = _placesOnPath[FindPlace(anchor)].transform;
			var lastIndex = positionTransform.childCount;
			var lastPoint = positionTransform.GetChild(lastIndex - 1);
			
			return lastPoint.gameObject;
		}

		/// <summary>
		/// Each anchor's place receives the handler on its first UIMapButton; places without a
		/// button are skipped, and an unknown anchor falls to place 0 through FindPlace.
		/// </summary>
		public void Listen(Action<int> click, List<int> anchors)
		{
			foreach (var anchor in anchors)
			{
				var place = FindPlace(anchor);
				var anchorButton = _placesOnPath[place].GetComponentInChildren<UIMapButton>();
				if (anchorButton != null)
					anchorButton.Listen(click, anchor);
			}
		}

		public void Unlisten()
		{
			for (var i = 0; i < _placesOnPath.Length; i++)
			{
				var anchorButton = _placesOnPath[i].GetComponentInChildren<UIMapButton>();
				if (anchorButton != null)
					anchorButton.Unlisten();
			}
		}

		public void Initialiaze()
		{
			if (_points == null)
			{
				_points = new List<PathPoints>();
				for (int i = 0; i < _placesOnPath.Length; i++)
				{
					var pmark = _placesOnPath[i].GetComponentsInChildren<PathMarker>();
					_points.Add(new PathPoints(pmark));
				}
			}

			if (_endPoints == null)
				GetAllAnchorView();
		}

		/// <summary>
		/// Reactivates every end marker, then gives the open sprite to the places of the listed
		/// anchors and the closed sprite to all others.
		/// </summary>
		public void SetVisiblePoints(List<int> visibleAnchors)
		{
			if (_endPoints == null)
				GetAllAnchorView();
			foreach (var a in _endPoints)
			{
				a.gameObject.SetActive(true);
			}

			List<int> visiblePlaces = new List<int>();
			foreach (var visibleAnchor in visibleAnchors)
			{
				visiblePlaces.Add(FindPlace(visibleAnchor));
			}


			for (var i = 0; i < Points.Count; i++)
			{
				var point = _endPoints[i];
				var spriteRender = point.GetComponent<SpriteRenderer>();

				if (visiblePlaces.IndexOf(i) != -1)
					spriteRender.sprite = _openRegion;
				else
					spriteRender.sprite = _closeRegion;
			}
		}

		/// <summary>
		/// Indexes end markers directly by anchor minus 1, so anchor N must sit at place N-1 and
		/// the end markers must already be gathered.
		/// </summary>
		public void SetPointsForDiscover(List<int> forDiscover)
		{
			foreach (var anchor in forDiscover)
			{
				var anchorView = _endPoints[anchor - 1];
				var spriteRender = anchorView.GetComponent<SpriteRenderer>();
				spriteRender.sprite = _borderRegion;
			}
		}

		public void InstantMoveToAnchor(int anchor, float shift = 0)
		{
			var place = FindPlace(anchor);
			InstantMoveToPlace(place, shift);
		}

		public void MoveToAnchor(int anchor)
		{
			var place = FindPlace(anchor);
			MoveToPlace(place);
		}

		private void GetAllAnchorView()
		{
			_endPoints = new List<AnchorViewUid>();
			for (int i = 0; i < Points.Count; i++)
			{
				var tmp = _points[i].Points;
				var anchorView = tmp[tmp.Length - 1].GetComponent<AnchorViewUid>();
				_endPoints.Add(anchorView);
			}
		}

		/// <summary>
		/// Scans the end markers for a matching anchor. An unknown anchor logs an error and yields
		/// place 0, so callers then act on the first place.
		/// </summary>
		private int FindPlace(int anchor)
		{
			if (_endPoints == null)
				GetAllAnchorView();
			for (int i = 0; i < Points.Count; i++)
			{
				var end = _endPoints[i];
				if (end != null && end.Anchor == anchor)
				{
					return i;
				}
			}
			Debug.LogError("Не найден путь для якоря " + anchor);
			return 0;
		}

		/// <summary>
		/// Shift is the fraction of the chain covered. With 5 points and shift 0.4, index
		/// round(2.0) = 2 is used; shift 0 takes the last point, index 4. Every end marker is shown
		/// except the target place's when shift is 0. A rounded index past the end, such as 5 from
		/// shift 0.95, leaves the player where it was, and index 0 is raised to 1.
		/// </summary>
		private void InstantMoveToPlace(int place, float shift = 0)
		{
			if (_endPoints == null)
				GetAllAnchorView();

			var lastIndex = Points[place].Points.Length;
			var shiftIndex = shift != 0 ? Mathf.RoundToInt(lastIndex * shift) : lastIndex - 1;

			for (var i = 0; i < _points.Count; i++)
			{
				var visibleAnchor = _points[i].Points;
				var needVisible = true;
				if (i == place)
					needVisible = shift != 0;

				visibleAnchor[visibleAnchor.Length - 1].gameObject.SetActive(needVisible);
			}

			if (shiftIndex > lastIndex - 1)
				return;
			if (shiftIndex == 0) shiftIndex = 1;

			_player.transform.position = _points[place].Points[shiftIndex].position;
		}

		public Vector3 GetPlayerPosition()
		{
			return _player.transform.position;
		}

		/// <summary>
		/// Starts at point 1, skipping the first point of the place's chain.
		/// </summary>
		public void MoveToPlace(int place)
		{
			Move(place, 1);
		}


		//Move
		private void Move(int place, int fromPoint)
		{
			_movePoints = new List<Vector3>();
			foreach (var p in _points[place].Points)
			{
				_movePoints.Add(p.position);
			}

			_currentPoint = fromPoint;

			MoveToPoint();
		}

		private void MoveToPoint()
		{
			_player.transform.DOMove(_movePoints[_currentPoint], 0.5f).SetEase(Ease.Linear).OnComplete(EndMovePoint);
		}

		private void EndMovePoint()
		{
			_currentPoint++;
			Debug.Log("current=" + _currentPoint);
			if (_currentPoint < _movePoints.Count)
				MoveToPoint();
		}


		/// <summary>
		/// Ordered transforms of one place, built from its PathMarkers or passed in directly.
		/// </summary>
		private class PathPoints
		{
			public Transform[] Points;

			public PathPoints(Transform[] points)
			{
				this.Points = points;
			}

			public PathPoints(PathMarker[] markers)
			{
				this.Points = new Transform[markers.Length];
				for (int i = 0; i < markers.Length; i++)
				{
					this.Points[i] = markers[i].transform;
				}
			}
		}
	}
}
