/*
 * Immutable name and percentage count shown as one station bonus line; Clear returns a new
 * empty-named zero bonus on each call.
 */
using Acme.Helpers;
using Acme.Localization.Controllers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Windows.Panels.NewStations
{
	public class Bonus
	{
		public readonly string Name;
		public readonly int Count;
		
		public Bonus(string name = "", int count = 0)
		{
			Name = name;
			Count = count;
		}
		
		public static Bonus Clear => new Bonus(string.Empty, 0);
	}
}
