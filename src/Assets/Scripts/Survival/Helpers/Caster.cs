/*
 * Casts from the main camera through the screen centre, which is captured at construction, and
 * returns component T on the hit collider's object, or null on a miss. SphereCast first tries a
 * thin ray over the full distance, then a 0.5-radius sphere over half of it.
 */
using UnityEngine;

namespace Survival.Helpers
{
	public class Caster
	{
		private readonly Camera _camera;
		private Vector3 _screenCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
		public Caster()
		{
			_camera = Camera.main;
		}

		public T SphereCast<T>(float distance, LayerMask mask) where T : Object
		{
			Ray ray = _camera.ScreenPointToRay(_screenCenter);
			RaycastHit hit;

			if(!Physics.Raycast(ray, out hit, distance, mask) && !Physics.SphereCast(ray, 0.5f, out hit, distance * 0.5f, mask))
			{
				return null;
			}
			
			return hit.collider.GetComponent<T>();
		}

		public T Cast<T>(float distance, LayerMask mask) where T : Object
		{
			Ray ray = _camera.ScreenPointToRay(_screenCenter);
			RaycastHit hit;

			if (!Physics.Raycast(ray, out hit, distance, mask))
			{
				return null;
			}
			
			return hit.collider.GetComponent<T>();
		}
	}
}
