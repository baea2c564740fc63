/*
 * Hint list asset. Initialize keeps the visible hints as uids sorted by Order, and Get wraps any
 * index; for example, index 7 with 5 visible hints returns the third.
 */
using System;
using System.Linq;
using Survival.Models;
using UnityEngine;

namespace Survival.Hints
{
	[CreateAssetMenu(menuName = "Survival/Hints", fileName = "Hints")]
	public class Hints : DownloadableScriptableObject
	{
		[SerializeField] private Hint[] _hints;

		private string[] _orderedHints;
		
		public void Initialize()
		{
			_orderedHints = _hints.Where(x => x.Visible).OrderBy(x => x.Order).Select(x => x.Uid).ToArray();
		}
		
		public string Get(int index)
		{
			var startIndex = index % _orderedHints.Length;
			
			return _orderedHints[startIndex];
		}

		public string GetRandom()
		{
			int visibleIndex = UnityEngine.Random.Range(0, _hints.Length);

			return Get(visibleIndex);
		}
	}
}
