/*
 * Bundles the eight replace signals into one injectable object and keeps a static IsReplace flag,
 * which is set true by InitReplace and false by ResetReplace. The nested signal classes at the end
 * are the types the installer declares. Its own listeners are removed on level unload, and
 * IsReplace keeps its last value.
 */
namespace Construct.Replace.Signals
{
	using Construct.Model;
	using global::LoadLevelManager.Signals;
	using UnityEngine;
	using Zenject;

	public class ReplaceSignals
	{
		public readonly Init InitReplace;
		public readonly Choose ChooseReplace;
		public readonly Highlight HighLight;
		public readonly Reset ResetReplace;
		public readonly Rotate RotateBuilding;
		public readonly Upgrade UpgradeBuilding;
		public readonly Remove RemoveBuilding;
		public readonly Craft CraftBuilding;

		private readonly UnloadLevel _unloadLevel;

		public ReplaceSignals
		(
			Init init, 
			Reset reset,
			Rotate rotate,
			Craft craft,
			Remove remove,
			Upgrade upgrade,
			Choose choose,
			Highlight highLight,
			UnloadLevel unloadLevel
		)
		{
			InitReplace 	= init;
			ChooseReplace 	= choose;
			HighLight 	= highLight;
			ResetReplace 	= reset;
			RotateBuilding	= rotate;

			CraftBuilding	= craft;
			RemoveBuilding 	= remove;
			UpgradeBuilding = upgrade;

			InitReplace.Listen(OnInitReplace);
			ResetReplace.Listen(OnResetReplace);

			_unloadLevel = unloadLevel;
			_unloadLevel.Listen(OnUnloadLevel);
		}

		/// <summary>
		/// Static, so it can be read without an injected instance; unloading a level does not clear
		/// it.
		/// </summary>
		public static bool IsReplace {get; private set;}

		private void OnInitReplace()
		{
			IsReplace = true;
		}

		private void OnResetReplace()
		{
			IsReplace = false;
		}

		private void OnUnloadLevel()
		{
			_unloadLevel.Unlisten(OnUnloadLevel);
			InitReplace.Unlisten(OnInitReplace);
			ResetReplace.Unlisten(OnResetReplace);
		}

		public class Init : Signal<Init> {}
		public class Craft : Signal<Craft> {}
		public class Reset : Signal<Reset> {}
		public class Rotate : Signal<Rotate> {}
		public class Choose : Signal<ConstructionInstance, Choose> {}
		public class Upgrade : Signal<Upgrade> {}
		public class Remove : Signal<Remove> {}

		/// <summary>
		/// Carries an on/off flag and a GameObject; ReplacePanelManager fires it with false and
		/// null.
		/// </summary>
		public class Highlight : Signal<bool, GameObject, Highlight> {}
	}
}
