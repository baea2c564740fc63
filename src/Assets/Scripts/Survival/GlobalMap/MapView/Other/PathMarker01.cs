/*
 * Empty component, usable only as a marker on a GameObject.
 */
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	public class PathMarker : MonoBehaviour
	{

	}
}
