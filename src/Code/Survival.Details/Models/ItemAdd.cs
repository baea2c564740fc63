/*
 * Value record pairing an icon and a name with optional SplashSub entries; the two-argument
 * constructor leaves Subs null.
 */
using UnityEngine;

namespace Survival01
{
	public struct ItemAdd
	{
		public Sprite Icon;
		public string Name;
		public SplashSub[] Subs;

		public ItemAdd(Sprite icon, string name, SplashSub[] subs)
		{
			Icon = icon;
			Name = name;
			Subs = subs;
		}
		
		public ItemAdd(Sprite icon, string name)
		{
			Icon = icon;
			Name = name;
			Subs = null;
		}
	}
}
