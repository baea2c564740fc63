/*
 * Swims the object back and forth along z between -DISTANCE and DISTANCE at x -7 and depth DEEP.
 * Each leg takes TIME seconds, and each leg's end starts the next tween, so it loops forever.
 */
using DG.Tweening;
using UnityEngine;

namespace Other
{
	public class Dolphin : MonoBehaviour
	{
		[SerializeField] private float TIME = 600;
		[SerializeField] private float DISTANCE = 100;
		[SerializeField] private float DEEP = -2;
		
		private void Start()
		{
			transform.position = new Vector3(-7, DEEP, -DISTANCE);
			LookAt();
			transform.DOMove(new Vector3(-7, DEEP, DISTANCE), TIME).OnComplete(ComeBack);
		}

		/// <summary>
		/// Aims at a point half a unit above the path's midpoint once per leg, so the object faces
		/// its direction of travel.
		/// </summary>
		private void LookAt()
		{
			transform.LookAt(new Vector3(-7, DEEP + .5f, 0));
		}

		private void ComeBack()
		{
			LookAt();
			transform.DOMove(new Vector3(-7, DEEP, -DISTANCE), TIME).OnComplete(Start);
		}
	}
}
