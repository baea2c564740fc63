/*
 * Serializable enemy record; UniqueUid is kept out of serialization and hidden from the Inspector.
 */
using System;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Islands.Data
{
	[Serializable]
	public class Enemy
	{
		public string Uid;
		public TypeManager Type;
		
		[NonSerialized]
		[HideInInspector]
		public string UniqueUid;
	}
}
