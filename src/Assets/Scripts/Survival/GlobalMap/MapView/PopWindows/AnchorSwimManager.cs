/*
 * Drives the pop-up for sailing to a map anchor. Open stores the anchor and fills the view with
 * the anchor's localized name and description, the food and water the trip needs next to the
 * player's hunger and thirst values, and the trip time. Confirming checks those needs again,
 * deducts them, moves the map to the anchor, and then closes this pop-up and the map panel. A
 * quest-step signal makes the confirm button flash while the current quest step targets an anchor.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Scales;
using Survival.Scales.Interfaces;
using DefaultNamespace;
using DefaultNamespace.Survival.StopTraining;
using Quests;
using Quests.Signals;
using Survival.Models;

namespace Survival.GlobalMap.MapView.PopWindows
{
	public class AnchorSwimManager : AbstractWindowManager, IPopUp, IOpen<int>
	{
		private readonly AnchorSwimWindow _view;
		private readonly OnBack _onBack;
		private readonly LocalizationManager _localizationManager;
		private readonly GlobalMapManager _globalMapManager;
		private readonly MapPanelManager _mapWindowInterfaceManager;
		
		private readonly QuestSignals _questSignals;
		private readonly QuestsDatabase _quests;

		private readonly StopTrainingManager _stopTrainingManager;

		private readonly AnchorRequired _anchorRequired;
		private readonly PlayerStatus _playerStatus;
		private readonly ICharacteristicManager _characteristicsManager;

		private int _anchor;

		public AnchorSwimManager(AnchorSwimWindow view, OnBack onBack, LocalizationManager localizationManager,
			GlobalMapManager globalMapManager, MapPanelManager mapWindowInterfaceManager, QuestSignals questSignals,
			QuestsDatabase quests, StopTrainingManager stopTrainingManager, AnchorRequired anchorRequired,
			ICharacteristicManager characteristicsManager, PlayerStatus playerStatus) : base(view)
		{
			_view = view;
			_onBack = onBack;
			_localizationManager = localizationManager;
			_globalMapManager = globalMapManager;
			_mapWindowInterfaceManager = mapWindowInterfaceManager;
			_questSignals = questSignals;
			_quests = quests;
			_stopTrainingManager = stopTrainingManager;
			_anchorRequired = anchorRequired;
			_playerStatus = playerStatus;
			_characteristicsManager = characteristicsManager;
			
			// Subscribed once, at construction, so the flash state follows quest progress even
			// while the window is closed.
			_questSignals.QuestStepStart.Listen(OnQuestStepStart);
		}

		public override void Listen()
		{
			_view.Listen(OnClose, OnClick);
		}

		private void OnClose()
		{
			_onBack.Fire();
		}

		public void SetDescription(int anchor)
		{
			string header;
			string label;
			// The text "Exception" is treated as a missing Region name. The header then falls back
			// to the MapWindow Anchor text followed by a space and the number, for example
			// "<Anchor text> 7".
			if (_localizationManager.Get("Region", anchor + ".Name") != "Exception")
			{
				header = _localizationManager.Get("Region", anchor + ".Name");
			}
			else
			{
				header = _localizationManager.Get("MapWindow", "Anchor") + " " + anchor;
			}


			label = _localizationManager.Get("Region", anchor + ".Description");
			_view.SetDescriptions(header, label);
		}
		
		private void OnClick()
		{
			// Uses the anchor stored by Open, so Open must run before the confirm button is
			// pressed.
			AnchorRequiredModel.Requirement requirement = _anchorRequired.GetRequirements(_anchor);

			// Nothing is deducted unless both stats cover the need. For example, Food 3 and Water
			// 2 against hunger 5 and thirst 1 returns here, because 2 > 1.
			if (requirement.Food > _playerStatus.Hunger.Value || requirement.Water > _playerStatus.Thirst.Value)
			{
				return;
			}

			// An increment of the negated amount lowers the stat. The same ChangesData is reused
			// for thirst with only Value replaced.
			ChangesData changesData = new ChangesData(Survival.Scales.DataBase.EffectType.increment, 0, -requirement.Food);
			
			_characteristicsManager.Change(_playerStatus.Hunger.Uid, changesData);

			changesData.Value = -requirement.Water;
			
			_characteristicsManager.Change(_playerStatus.Thirst.Uid, changesData);
			
			OnSwim();
		}

		private void OnSwim()
		{
			UnityEngine.Debug.Log("swim to anchor!!!");
			_globalMapManager.MoveToAnchor(_anchor);
			OnClose();
			_mapWindowInterfaceManager.Close();
		}

		public void Open(int anchor)
		{
			_anchor = anchor;
			SetDescription(anchor);
			AnchorRequiredModel.Requirement requirement = _anchorRequired.GetRequirements(anchor);
			_view.SetCost(requirement.Food, requirement.Water, _playerStatus.Hunger.Value, _playerStatus.Thirst.Value);
			_view.SetTime(_globalMapManager.GetAnchorTripTime(anchor));
		}

		private void OnQuestStepStart(string questName, int step)
		{
			if (_stopTrainingManager.IsStop)
			{
				_view.SetFlashButton(false);
				return;
			}
			
			Quest quest = _quests.Get(questName);
			// Guards against an unknown quest, an empty step list, or a step beyond the list
			// before the step type is read.
			if (quest == null || quest.QuestTypes.Count == 0 || step >= quest.QuestTypes.Count ||
			    quest.QuestTypes[step].Type != Quest.Type.Anchor)
			{
				_view.SetFlashButton(false);
				return;
			}
			
			_view.SetFlashButton(true);
		}
	}
}
