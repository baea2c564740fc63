/*
 * Finds ground points by casting straight down onto a layer mask, and picks random points that hit
 * that layer around a centre.
 */
using UnityEngine;

namespace Survival.Helpers
{
	public static class PointOnLayer
	{
		public static Vector3? Get(float x, float z, int maxHeight, string layer)
		{
			return Get(new Vector3(x, maxHeight, z), layer);
		}

		public static Vector3? Get(float x, float z, int maxHeight, int layer)
		{
			return Get(new Vector3(x, maxHeight, z), layer);
		}

		public static Vector3? Get(Vector3 point, string layer)
		{
			int layerMask = LayerMask.GetMask(layer);
			
			return Get(point, layerMask);
		}

		public static Vector3? Get(Vector3 point, int layerMask)
		{
			if (layerMask == 0)
			{
				// A zero mask, such as one from an unknown layer name, ends the search with null.
				Debug.LogError("Can't find layer = '"+ LayerMask.LayerToName(layerMask)  + "'");
				return null;
			}


			RaycastHit hit;

			// The ray runs twice the start height, for example from y 100 down to y -100.
			if (Physics.Raycast(point, Vector3.down, out hit, point.y * 2, layerMask))
			{
				return hit.point;
			}

			return null;
		}

		public static Vector3 RandomInCircle(int layerMask, Vector3 centr, float radius, float ignoreRadius = 0, int tryCount = 10, int maxHeight = 100)
		{
			Random.InitState(Time.realtimeSinceStartup.GetHashCode());
			int k = 0;
			string debug = string.Empty;
			// k runs from 0 to tryCount inclusive, so the default of 10 makes 11 attempts before
			// falling back to centr.
			while (k <= tryCount)
			{
				Vector2 randomPoint = Random.insideUnitCircle * Random.Range(ignoreRadius, radius);
				
				// The 2D sample maps to world x and z around the centre, which Convert.ToInt32
				// rounds to whole units. The cast starts maxHeight above the centre's height.
				Vector3? pointInLayer = Get(randomPoint.x + System.Convert.ToInt32(centr.x), 
					randomPoint.y + System.Convert.ToInt32(centr.z), 
					maxHeight + System.Convert.ToInt32(centr.y), layerMask);

				k++;
				debug += "\n" + randomPoint.ToString();
				if (pointInLayer != null)
				{
					return (Vector3) pointInLayer;
				}
			}

			return centr;
		}

		public static Vector3 RandomInCircle(string layer, Vector3 centr, float radius, float ignoreRadius = 0, int tryCount = 10, int maxHeight = 100)
		{
			int layerMask = LayerMask.GetMask(layer);
			return RandomInCircle(layerMask, centr, radius, ignoreRadius, tryCount, maxHeight);
		}
	}
}
