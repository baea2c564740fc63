/*
 * Checks whether the player may go to an island. CheckRequirements walks the island's requirement
 * list in order, testing constructions through Builder and item counts through the container. The
 * first unmet entry opens the RequestManager window with that entry, and the method returns false.
 * Islands without requirement data pass.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Controllers;
using Containers.Controllers;
using Survival.Islands.Data;
using Survival.Islands.View.Windows.Managers;

namespace Survival.Islands
{
	public class IslandCheckConditions
	{
		private readonly Builder _builder;
		private readonly WindowsController _windows;
		private readonly StackContainer _container;

		private IslandRequired _required;
		private OpenSignal<NoBoatWindowManager, string> _noBoatWindow;
		private OpenSignal<RequestManager, DataForRequirementWindow> _conditionsWindow;

		public IslandCheckConditions(Builder builder, WindowsController windows, IslandRequired required, 
			StackContainer container)
		{
			_builder = builder;
			_windows = windows;
			_required = required;
			_container = container;
		}

		public bool CheckRequirements(IslandModel model)
		{
			var index = model.Index;
			var requirements = _required.GetRequirements(index);

			if (requirements == null)
			{
				// Missing data passes either way; only islands outside archipelago 0 also log an
				// error.
				if (index.Archipelago == 0)
				{
					return true;
				}

				UnityEngine.Debug.LogError("[IslandCheckConditions] can't find requirements for island " + index);
				return true;
			}

			IslandRequiredModel.Requirement currentRequirement = null;
			
			// Stops at the first failing requirement, so the window shows only that one, for
			// example an item needed 3 times with only 2 held.
			foreach (var requirement in requirements.Requirements)
			{
				if (requirement.Constructions)
				{
					if (!_builder.IsBuild(requirement.Uid, requirement.Count))
					{
						currentRequirement = requirement;
						break;
					}

					// A construction entry never falls through to the item count check.
					continue;
				}
				
				var itemInBackpackCount = _container.Count(requirement.Uid);

				if (itemInBackpackCount < requirement.Count)
				{
					currentRequirement = requirement;
					break;
				}
			}

			if (currentRequirement == null)
			{
				return true;
			}

			_conditionsWindow = _windows.Window<RequestManager, DataForRequirementWindow>();
			_conditionsWindow.Fire(new DataForRequirementWindow(requirements, model, currentRequirement));

			return false;
		}

		public IslandRequiredModel.CostModel GetCost(Activities.Index island)
		{
			return _required.GetCost(island);
		}
		
		/// <summary>
		/// Payload for the requirement window: the full requirement model, the island, and the
		/// entry that failed.
		/// </summary>
		public class DataForRequirementWindow
		{
			public IslandRequiredModel Requirements;
			public IslandRequiredModel Model_Unused_Placeholder_Removed => Requirements;
			public IslandModel Model;
			public IslandRequiredModel.Requirement Need;

			public DataForRequirementWindow(IslandRequiredModel requirements, IslandModel model,
				IslandRequiredModel.Requirement need)
			{
				Requirements = requirements;
				Model = model;
				Need = need;
			}
		}
	}
}
