/*
 * Tags a scene object with an integer anchor value.
 */
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	public class AnchorViewUid : MonoBehaviour
	{
		public int Anchor;
	}
}
