/*
 * Swims the object endlessly through _points in order and wraps back to the first. Each leg lasts
 * distance / 35, so the speed stays at 35 units per second, and the object turns to face its
 * target over 0.8 s.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	public class SharkFun : MonoBehaviour
	{
		[SerializeField] private Transform[] _points;
		
		private int _currentPoint = -1;

		
		void Start()
		{
			MoveShark();
		}

		private void MoveShark()
		{
			_currentPoint++;
			if (_currentPoint >= _points.Length)
			{
				_currentPoint = 0;
			}

			float time = (_points[_currentPoint].position - transform.position).magnitude;
			
			transform.DOLookAt(_points[_currentPoint].position, 0.8f);
			transform.DOMove(_points[_currentPoint].position, time/35).SetEase(Ease.Linear).OnComplete(MoveShark);
		}
	}
}
