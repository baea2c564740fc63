/*
 * Map marker that carries an Index. Visible shows or hides the marker by toggling every
 * SpriteRenderer in its children, and leaves the GameObject itself active.
 */
using Survival.Activities;
using UnityEngine;

#pragma warning disable 649
namespace Survival.GlobalMap.MapView.Other
{
	public class MarkerButton : MonoBehaviour
	{
		[SerializeField] private Index _index;

		public Index GetIndex()
		{
			return _index;
		}

		public void Visible(bool on)
		{
			SpriteRenderer[] renderer = GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer sprite in renderer)
			{
				sprite.enabled = on;
			}
		}
	}
}
