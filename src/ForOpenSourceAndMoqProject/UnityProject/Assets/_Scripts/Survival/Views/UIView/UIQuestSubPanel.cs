/*
 * Displays one quest entry. Set fills the number, icon sprite, description, and the condition and
 * reward sub-panels, then switches the done or new decorations by quest state and tags the
 * show-conditions button with an interaction uid. Listen and Unlisten wire the take-reward and
 * show-conditions buttons to caller callbacks. SetTexts fills the static labels from localization
 * independently of Set.
 */
using System;
using System.Collections.Generic;
using Acme.Helpers;
using Acme.Localization.Controllers;
using InteractableInterface.StandartView;
using Other.UISupport;
using Prefabs.Ui.UI_New.Quests;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Survival.Views.UIView {
	public class UIQuestSubPanel : MonoBehaviour {
		#region Fields

		[Header("--- Main ---")]
		[SerializeField] private Text _number;
		[SerializeField] private Image _icon;
		[SerializeField] private Text _description;
		[SerializeField] private UIConditionsSubPanel _conditions;
		[SerializeField] private UIRewardsSubPanel _rewards;
		
		[Header("--- Done ---")]
		[SerializeField] private GameObject _doneFramework;
		[SerializeField] private GameObject _doneTape;
		[SerializeField] private UISimpleButton _takeReward;
		
		[Header("--- New ---")]
		[SerializeField] private GameObject _newFramework;
		[SerializeField] private GameObject _newTape;
		[SerializeField] private UISimpleButton _showConditions;

		[Header("--- Texts ----")] 
		[SerializeField] private Text _new;
		[SerializeField] private Text _done;
		[SerializeField] private Text _reward;
		[SerializeField] private Text _get;
		[SerializeField] private Text _show;
		
		#endregion

		#region Public API

		public void Listen(Action onTake, Action onShow) {
			_takeReward.Listen(onTake);
			_showConditions.Listen(onShow);
		}

		public void Unlisten() {
			_takeReward.Unlisten();
			_showConditions.Unlisten();
		}
		
		public void Set(
			string number,
			string icon, 
			string description, 
			List<QuestsNewManager.Condition> conditions, 
			List<QuestsNewManager.Reward> rewards, 
			QuestsNewManager.State state,
			string buttonUid,
			bool isShow) {
			// isShow hides the whole show-conditions button, whatever the quest state is.
			_showConditions.gameObject.SetActive(isShow);
			_number.text = number;
			_icon.SetSprite(icon);
			_description.text = description;
			
			_conditions.Set(conditions);
			_rewards.Set(rewards);

			// Any state other than Done or New clears both decoration sets, so a reused panel does
			// not keep the look of its previous quest.
			if (state == QuestsNewManager.State.Done) {
				SetDone();
			} else if (state == QuestsNewManager.State.New) {
				SetNew();
			} else {
				SetNone();
			}

			// The show-conditions button object must carry an InteractableComponent; GetComponent
			// returns null otherwise and this call throws.
			_showConditions.GetComponent<InteractableComponent>().SetComponentUid(buttonUid);
		}

		/// <summary>
		/// The take-reward button is shown only in the Done state.
		/// </summary>
		private void SetDone() {
			_doneFramework.Activate();
			_doneTape.Activate();
			_takeReward.Activate();
			_newFramework.Deactivate();
			_newTape.Deactivate();
		}

		private void SetNew() {
			_doneFramework.Deactivate();
			_doneTape.Deactivate();
			_takeReward.Deactivate();
			_newFramework.Activate();
			_newTape.Activate();
		}

		private void SetNone() {
			_newFramework.Deactivate();
			_newTape.Deactivate();
			_takeReward.Deactivate();
			_doneFramework.Deactivate();
			_doneTape.Deactivate();
		}

		/// <summary>
		/// Every label is uppercased except the reward text, which is shown as localized.
		/// </summary>
		public void SetTexts(LocalizationManager localization) {
			_new.text = localization.Get("Quests.New").ToUpper();
			_done.text = localization.Get("Quests.Done").ToUpper();
			_reward.text = localization.Get("QuestDone.Complete");
			_get.text = localization.Get("Bank.Iap.VideoButton").ToUpper();
			_show.text = localization.Get("Buttons.Show").ToUpper();
		}
		
		
        #endregion

		/// <summary>
		/// Turns on the done frame and hides the new frame and tape, leaving the done tape and
		/// take-reward button as they were.
		/// </summary>
		public void SetDoneFramework() {
			_doneFramework.SetActive(true);
			_newFramework.SetActive(false);
			_newTape.SetActive(false);
			
		}
	}
}
