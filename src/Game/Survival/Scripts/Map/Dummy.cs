/*
 * Moves its transform to a given world position; MapCameraManager places it at a location before
 * playing the zoom-in timeline.
 */
using UnityEngine;

namespace Survival.Map
{
	public class Dummy : MonoBehaviour
	{
		public void SetPosition(Vector3 position)
		{
			transform.position = position;
		}		
	}
}
