/*
 * Pairs a drop container with a place index; -1 means not yet placed.
 */
using System;
using DropContainers01;
using UnityEngine;

namespace Survival.Islands.Data
{
	[Serializable]
	public class DropContainersForIsland
	{
		public DropContainerComponent Container;

		public int Place = -1;
	}
}
