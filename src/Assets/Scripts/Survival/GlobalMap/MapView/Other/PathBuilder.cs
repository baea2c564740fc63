/*
 * Paint places one sprite GameObject under Parrent at each evenly spaced point of the inherited
 * Path, scaled by Size.
 */
using Helpers.Bezier;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	public class PathBuilder : PathCreator 
	{
		public Sprite Image;
		public Transform Parrent;

		[Header("Paint settings")] 
		public float Spacing = 0.1f;
		public float Size = 1;
		public float Resolution = 1;
		
		
		public override void Paint()
		{
			Vector2[] points = Path.CalculateEvenlySpacedPoints(Spacing, Resolution);

			foreach (Vector2 point in points)
			{
				GameObject p = new GameObject("Point", typeof(SpriteRenderer));
				p.transform.SetParent(Parrent);
				p.GetComponent<SpriteRenderer>().sprite = Image;
				p.transform.position = point;
				p.transform.localScale = Vector3.one * Size;
			}			
		}

		public override void Clear()
		{
			int childs = Parrent.childCount;
			for (int i = 0; i < childs; i++)
			{
				// DestroyImmediate removes the child at once, so index 0 is always the next one.
				// The count is read first because childCount shrinks on each pass.
				DestroyImmediate(Parrent.GetChild(0).gameObject);	
			}
		}
	}
}
