/*
 * Panel that shows one map event: its title, description, required amounts, reward icons, dublon
 * price and a countdown. SetEvent fills everything and picks a panel state from whether the event
 * has started and whether travel is allowed. A Tick coroutine counts down to the event's end time
 * and then replaces the timer with the get-reward button. SetDublon is called repeatedly and opens
 * or closes the start button by comparing the balance with the event price. _isSetEvent records
 * that an event is on screen, so OnEnable can replay the show animation.
 */
using System;
using System.Collections;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Acme.Utils;
using DG.Tweening;
using Other.UISupport;
using Survival.Controllers;
using Survival.Islands.Data;
using Survival.MapEvents;
using Survival.Widgets.UI.Button;
using Things;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Map
{
	public class EventPanel : AbstractPanel
	{
		/// <summary>
		/// The animator parameter hash is computed once and shared by Show and Hide.
		/// </summary>
		readonly int _isEnabled = Animator.StringToHash("IsEnabled");

		[Inject]
		private Items _itemsDB;

		[SerializeField]
		private UIDublonView _dublonView;

		[SerializeField]
		private Animator _animTitle;

		[SerializeField]
		private Animator _animDublon;

		[SerializeField]
		private Image[] _required;

		[SerializeField]
		private Text[] _requiredT;

		[SerializeField]
		private Image[] _rewards;

		[SerializeField]
		private UISimpleButton[] _rewardButtons;

		[SerializeField]
		private Image[] _backgrounds;

		[SerializeField]
		private Gradient _gradient;

		[SerializeField]
		private UIDublonView _bank;

		[SerializeField]
		private UIDublonButton _action;

		[SerializeField]
		private UISimpleButton _getReward;

		[SerializeField]
		private UISimpleButton _speedUp;

		[SerializeField]
		private UISimpleButton _close;

		[SerializeField]
		private GameObject _timer;

		[SerializeField]
		private GameObject _closed;

		[SerializeField]
		private Text _text;

		[SerializeField]
		private Text _speedUpText;

		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private Text _descriptionText;

		private EventData _currentEvent;

		private Coroutine _tickRoutine;

		private bool _isSetEvent;

		public void Listen(Action onStartEvent, Action onGetReward, Action onSpeedUp, Action onClose, Action onBank)
		{
			_action.Listen(onStartEvent);
			_getReward.Listen(onGetReward);
			_speedUp.Listen(onSpeedUp);
			_close.Listen(onClose);
			_bank.Listen(onBank);
		}

		public override void Unlisten()
		{
			_action.Unlisten();
			_getReward.Unlisten();
			_speedUp.Unlisten();
			_close.Unlisten();
			_bank.Unlisten();
			foreach (var button in _rewardButtons)
			{
				button.Unlisten();
			}
		}

		public void SetEvent(string title, string description, EventData e, bool canTravel, Action<Item> onReward)
		{
			_isSetEvent = true;
			_titleText.text = title;
			_descriptionText.text = description;
			Show();

			// A null event still shows the title and description, but it leaves every slot, button
			// and timer as they were.
			if (e == null)
				return;

			_currentEvent = e;

			// Assumes e.Required and _requiredT have at least as many entries as _required. A
			// requirement of 0 hides both the icon and its text.
			for (var i = 0; i < _required.Length; i++)
			{
				if (e.Required[i] == 0)
				{
					_required[i].enabled = false;
					_requiredT[i].enabled = false;
				}
				else
				{
					_required[i].enabled = true;
					_requiredT[i].enabled = true;
					// The gradient is sampled at 100 divided by the requirement. For example, 400
					// gives 0.25 and 200 gives 0.5, while any requirement of 100 or less gives 1
					// or more.
					_required[i].color = _gradient.Evaluate(100f / e.Required[i]);
					_requiredT[i].text = "-" + e.Required[i];
				}
			}

			// Assumes e.Rewards, _backgrounds and _rewardButtons have at least as many entries as
			// _rewards.
			for (var i = 0; i < _rewards.Length; i++)
			{
				var reward = _itemsDB.Get(e.Rewards[i]);
				UISupport.SetSprite(_rewards[i], reward.Icon);

				_backgrounds[i].enabled = true;
				UISupport.SetSprite(_backgrounds[i], reward.BackgroundIcon);

				// reward is declared inside the loop body, so each button's lambda captures its
				// own item.
				_rewardButtons[i].Listen(() => { onReward(reward); });
			}

			// When IsStart and canTravel are both true, none of the three branches runs and the
			// widgets keep their earlier state.
			if (e.IsStart && !canTravel) //контент открывается по истечении таймера
			{
				_action.Deactive();
				_timer.SetActive(true);
				_closed.SetActive(false);
				_getReward.gameObject.SetActive(false);
				SetSpeedUp(true);
				StartTimer();
			}

			else if (!e.IsStart && canTravel) //контент еще не открыт
			{
				_action.Active();
				_timer.SetActive(false);
				_closed.SetActive(false);
				_getReward.gameObject.SetActive(false);
				SetSpeedUp(false);
				StopTimer();
			}
			else if (!e.IsStart && !canTravel) //ивент закрыт
			{
				_action.Deactive();
				_timer.SetActive(false);
				_closed.SetActive(true);
				_getReward.gameObject.SetActive(false);
				SetSpeedUp(false);
				StopTimer();
			}
		}

		private void Show()
		{
			_animTitle.SetBool(_isEnabled, true);
			_animDublon.SetBool(_isEnabled, true);
		}

		private void SetSpeedUp(bool cond)
		{
			_speedUp.gameObject.SetActive(cond);
			_speedUpText.gameObject.SetActive(cond);
		}

		public void Hide()
		{
			_animTitle.SetBool(_isEnabled, false);
			_animDublon.SetBool(_isEnabled, false);
			_isSetEvent = false;
		}

		private void StartTimer()
		{
			// The running countdown is stopped first so only one Tick coroutine runs at a time.
			StopTimer();
			_tickRoutine = StartCoroutine(Tick());
		}

		private IEnumerator Tick()
		{
			// new DateTime() is midnight of year 1, so EndTime is read as seconds counted from
			// there and compared with local DateTime.Now.
			var end = new DateTime().AddSeconds(_currentEvent.EndTime);
			_getReward.gameObject.SetActive(false);

			while (DateTime.Now.CompareTo(end) < 0)
			{
				var time = end - DateTime.Now;
				// Under an hour the time shows as mm:ss. TimeSpan.Hours is only the hour part, so
				// whole days are left out of the text.
				if (time.Hours > 0)
					_text.text = $"{time.Hours:D2}:{time.Minutes:D2}:{time.Seconds:D2}";
				else
					_text.text = $"{time.Minutes:D2}:{time.Seconds:D2}";

				yield return new WaitForSeconds(1);
				// The end time is recomputed after each one-second wait, so a changed EndTime is
				// picked up on the next tick.
				end = new DateTime().AddSeconds(_currentEvent.EndTime);
			}

			// Reached once the end time has passed: the timer and speed-up are hidden and the
			// reward button appears.
			_timer.SetActive(false);
			_getReward.gameObject.SetActive(true);
			SetSpeedUp(false);
			_tickRoutine = null;
		}

		private void StopTimer()
		{
			if (_tickRoutine != null)
			{
				StopCoroutine(_tickRoutine);
			}
		}

		/// <summary>
		/// The balance is always shown. The start button is updated only when an event is set.
		/// </summary>
		public void SetDublon(int dublon)
		{
			_dublonView.SetDublon(dublon);

			if (_currentEvent == null)
			{
				return;
			}

			// For example, with a price of 30, a balance of 20 calls Close(30) and a balance of 30
			// calls Open(30).
			if (dublon < _currentEvent.DublonPrice)
			{
				_action.Close(_currentEvent.DublonPrice);
			}
			else
			{
				_action.Open(_currentEvent.DublonPrice);
			}
		}

		/// <summary>
		/// Sets the animator bools to enabled again whenever the panel is reactivated while an
		/// event is set.
		/// </summary>
		private void OnEnable()
		{
			if (_isSetEvent)
				Show();
		}
	}
}
