/*
 * Runs the replace, upgrade and remove flow for a placed construction, driven entirely by
 * ReplaceSignals. Init enters selection mode. Choose stores a ConstructionInstance, deactivates it
 * and hands CraftBuilding a one-item Cell with done and cancel callbacks. Remove and Upgrade then
 * act on that stored instance. ReplaceReset is the shared exit: it reactivates the instance,
 * finishes all three event messages, clears CraftBuilding and sets the observable condition back
 * to None. Many paths both call ReplaceReset directly and fire ResetReplace, which reaches
 * ReplaceReset again, and the None check makes that second call return at once.
 */
namespace Construct.Replace
{
	using Acme.Gui.Controllers;
	using Acme.Gui.Signals;
	using Acme.Helpers;
	using Garmerix;
	using Containers.Models;
	using Observer;
	using Survival.Signals;
	using Construct.Controllers;
	using Construct.Model;
	using Construct.Replace.Signals;
	using global::DropContainers01;
	using Things.Models;
	using Observer.Models;

	public class ReplaceManager
	{
		private const string INIT = "ReplaceBuilding.Init";
		private const string CHOOSE = "ReplaceBuilding.Choose";
		private const string CRAFT = "CraftBuilding.Choose";

		private readonly ReplaceSignals _replaceSignals;
		private readonly EventMessage _eventMessage;
		private readonly AnalyticsRaft _analyticsRaft;

		private readonly ObserverManager _observerManager;

		/// <summary>
		/// The condition lives in an Observable registered with ObserverManager so other code can
		/// watch it; the property below routes every assignment through SetValue.
		/// </summary>
		private Observable<ReplaceCondition> _conditionObs = new Observable<ReplaceCondition>(nameof(ReplaceCondition), true);
		private ReplaceCondition _condition
		{
			get
			{
				return _conditionObs.Value;
			}
			set
			{
				_conditionObs.SetValue(value);
			}
		} 
		
		private readonly CraftBuilding _craftBuilding;
		private readonly Builder _builder;
		private readonly Items _itemsDb;
		private readonly Transitions _transitions;
		private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;
		private readonly RemoveItem _removeItem;
		private ConstructionInstance _construction;


		public ReplaceManager(
			ReplaceSignals replaceSignals,
			ObserverManager observerManager,
			CraftBuilding craftBuilding,
			Items itemsDb,
			Builder builder,
			Transitions transitions,
			LoadLevelManager.Signals.UnloadLevel unloadLevel,
			RemoveItem removeItem,
			EventMessage eventMessage,
			AnalyticsRaft analyticsRaft
		)
		{
			_replaceSignals = replaceSignals;
			_eventMessage = eventMessage;
			_analyticsRaft = analyticsRaft;
			_craftBuilding = craftBuilding;
			_itemsDb = itemsDb;
			_builder = builder;
			_transitions = transitions;
			_unloadLevel = unloadLevel;
			_removeItem = removeItem;

			observerManager.RegisterObservable(ref _conditionObs);

			_replaceSignals.InitReplace.Listen(ReplaceInit);
			_replaceSignals.ChooseReplace.Listen(ReplaceChoose);
			_replaceSignals.ResetReplace.Listen(ReplaceReset);
			_replaceSignals.CraftBuilding.Listen(CraftBuilding);

			_replaceSignals.RemoveBuilding.Listen(RemoveBuilding);
			_replaceSignals.UpgradeBuilding.Listen(UpgradeBuilding);

			// Every Listen here has a matching Unlisten in OnUnloadLevel, so the subscriptions end
			// on level unload.
			_unloadLevel.Listen(OnUnloadLevel);
		}

		private void OnUnloadLevel()
		{
			_replaceSignals.InitReplace.Unlisten(ReplaceInit);
			_replaceSignals.ChooseReplace.Unlisten(ReplaceChoose);
			_replaceSignals.ResetReplace.Unlisten(ReplaceReset);
			_replaceSignals.CraftBuilding.Unlisten(CraftBuilding);

			_replaceSignals.RemoveBuilding.Unlisten(RemoveBuilding);
			_replaceSignals.UpgradeBuilding.Unlisten(UpgradeBuilding);

			_unloadLevel.Unlisten(OnUnloadLevel);
		}

		private void ReplaceInit()
		{
			// A repeated Init while already in Init does nothing, so the Start message is not
			// fired twice.
			if(_condition == ReplaceCondition.Init) return;
			_eventMessage.Fire(INIT, Survival.Windows.EventMessageType.Start);

			_condition = ReplaceCondition.Init;
		}

		/// <summary>
		/// Set when the chosen building has child objects. It adds OnHasChild as Choose's extra
		/// cancel callback and makes Remove show an alert instead of removing. Only ReplaceReset
		/// clears it.
		/// </summary>
		private bool _hasChilds;
		private void ReplaceChoose(ConstructionInstance instance)
		{
			if(instance == null) return;
			if(_condition == ReplaceCondition.Choose) return;
			
			if(_builder.HasChilds(instance)) _hasChilds = true;
			
			_eventMessage.Fire(CHOOSE, Survival.Windows.EventMessageType.Start);

			// The chosen building is wrapped as a one-item Cell of its own item. If the item
			// database has no entry, the method returns before storing the instance or changing
			// the condition, after the Choose start message has already fired.
			var cell = new Cell();
			var ing = _itemsDb.Get(instance.Element);
			if(ing == null) return;
			
			cell.Put(ing, 1);

			// onCancel stays null unless the building has children, in which case OnHasChild is
			// passed.
			System.Action onCancel = null;
			if(_hasChilds)
			{
				onCancel = OnHasChild;
			}

			_craftBuilding.Fire(cell, OnReplaceDone, OnReplaceCancel, onCancel);
			_construction = instance;

			if(instance != null) 
			{
				// The chosen building stays deactivated while it is being replaced; ReplaceReset
				// activates it again.
				_construction.Deactivate();
			}
			_condition = ReplaceCondition.Choose;
		}

		/// <summary>
		/// True from CraftBuilding until ReplaceReset; Remove and Upgrade return at once while it
		/// is set.
		/// </summary>
		private bool _isCrafting;

		private void RemoveBuilding()
		{
			if(_isCrafting) return;

			// A building with children is never removed: the flow is reset and the RemoveBuilding
			// alert is opened instead.
			if(_hasChilds)
			{
				ReplaceReset();
				_replaceSignals.ResetReplace.Fire();
				_transitions.Alert.Fire("RemoveBuilding");
				return;
			}

			_builder.RemoveObject(_construction.Uid);

			ReplaceReset();
			_replaceSignals.ResetReplace.Fire();
		}

		/// <summary>
		/// Holds the popup openers: Alert takes a string id, and Upgrade takes the upgrade popup
		/// data.
		/// </summary>
		public class Transitions
		{
			public OpenSignal<Survival.Windows.AlertPopupManager, string> Alert;
			public OpenSignal<Survival.Windows.ConstructionUpgradePopupManager, Survival.Windows.ConstructionUpgradePopupManager.Data> Upgrade;

			public Transitions(WindowsController window)
			{
				Alert = window.Window<Survival.Windows.AlertPopupManager, string>();
				Upgrade = window.Window<Survival.Windows.ConstructionUpgradePopupManager, Survival.Windows.ConstructionUpgradePopupManager.Data>();
			}
		}

		private void UpgradeBuilding()
		{
			if(_isCrafting) return;

			// Element, uid and level are copied first because ReplaceReset sets _construction to
			// null.
			var element = _construction.Element;
			var uid = _construction.Uid;
			var level = _construction.Level;

			ReplaceReset();
			_replaceSignals.ResetReplace.Fire();

			var c = _builder.GetElement(element);
			// Upgrades is indexed by level. For level 2, the current icon comes from Upgrades[1],
			// and the next icon and the cost come from Upgrades[2]. A level equal to the array
			// length has no next entry, so the method exits.
			if(level >= c.Upgrades.Length) return;

			var currentIcon = c.Upgrades[level - 1].Icon;
			var nextIcon = c.Upgrades[level].Icon;
			var ingredients = c.Upgrades[level].Ingredients;

			// In sandbox mode the upgrade is applied immediately; otherwise the popup's OnEnough
			// callback applies it.
			if(Save.SaveGameManager.SandboxEnabled)
			{
				OnEnough(uid, ingredients, element, level);
				return;
			}

			var data = new Survival.Windows.ConstructionUpgradePopupManager.Data
			{
				CurrentIcon = currentIcon, 
				NextIcon = nextIcon, 
				Ingredients = ingredients,
				Construction = element,
				OnEnough = ()=> 
				{
					OnEnough(uid, ingredients, element, level);
				}
			};

			_transitions.Upgrade.Fire(data);
		}

		private void OnEnough(string uid, Ingredient[] ingredients, string element, int level)
		{
			// Changes the building's view, reports the new level (level + 1) to analytics and
			// removes each ingredient's amount. The closing ReplaceReset returns at the None check
			// unless a new flow started after UpgradeBuilding reset this one.
			_builder.ChangeView(uid);
			_analyticsRaft.OnBuildingUpgrade(element, level + 1);

			foreach(var ingredient in ingredients)
			{
				_removeItem.Fire(ingredient.Thing.Uid, ingredient.Amount);
			}

			ReplaceReset();
		}

		

		private void CraftBuilding()
		{
			// Crafting reuses the Choose condition, so a later Choose signal is ignored until
			// reset.
			if(_condition == ReplaceCondition.Choose) return;
			_isCrafting = true;

			_eventMessage.Fire(CRAFT, Survival.Windows.EventMessageType.Start);
			_condition = ReplaceCondition.Choose;
		}

		private void ReplaceReset()
		{
			if(_condition == ReplaceCondition.None) return;

			if(_construction != null) 
			{
				_construction.Activate();
				_construction = null;
			}

			_eventMessage.Fire(CHOOSE, Survival.Windows.EventMessageType.Finish);
			_eventMessage.Fire(INIT, Survival.Windows.EventMessageType.Finish);
			_eventMessage.Fire(CRAFT, Survival.Windows.EventMessageType.Finish);

			// Clears the pending CraftBuilding request with a null cell and empty callbacks.
			_craftBuilding.Fire(null, () => {}, () => {}, null);

			_hasChilds = false;
			_isCrafting = false;
			_condition = ReplaceCondition.None;
		}

		/// <summary>
		/// Both the done and the cancel callback from CraftBuilding only fire ResetReplace, which
		/// reaches ReplaceReset through the listener registered in the constructor.
		/// </summary>
		private void OnReplaceDone()
		{
			_replaceSignals.ResetReplace.Fire();
		}

		private void OnReplaceCancel()
		{
			_replaceSignals.ResetReplace.Fire();
		}

		private void OnHasChild()
		{
			// The fired signal already runs ReplaceReset, so the direct call after it returns at
			// the None check.
			_replaceSignals.ResetReplace.Fire();
			ReplaceReset();

			_transitions.Alert.Fire("ReplaceBuilding");
		}
	}
}
