/*
 * View for the anchor-sailing pop-up. It moves itself under the HUD, wires the close and confirm
 * buttons, and renders the cost, trip time and header texts the manager hands it.
 */
using System;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GlobalMap.MapView.PopWindows
{
#pragma warning disable 649
	public class AnchorSwimWindow : AbstractWindowPrefab
	{
		[SerializeField] private Text _description;
		[SerializeField] private Text _label;
		[SerializeField] private Text _time;
		[SerializeField] private Text _water;
		[SerializeField] private Text _food;
		[SerializeField] private GameObject _timeObjects;
		[SerializeField] private GameObject _costsObject;
		[SerializeField] private Image _buttonBack;

		[SerializeField] private UISimpleButton _close;
		[SerializeField] private UISelectorButton _ok;

		private int _timerId;

		private void Start()
		{
			transform.parent = FindObjectOfType<UIHudController>().transform;
		}

		public virtual void Listen(Action onClose, Action onOk)
		{
			if (_close != null)
			{
				_close.Listen(onClose);
				// The close action goes both to the button and to the base window's close
				// listener.
				ListenClose(onClose);
			}

			if(_ok != null)
			{
				_ok.Listen(onOk);
			}
		}

		public override void Unlisten()
		{
			if (_close != null)
			{
				_close.Unlisten();
			}

			if (_ok != null)
			{
				_ok.Unlisten();
			}
		}

		public void SetCost(int food, int water, int playerFood, int playerWater)
		{
			if (water > playerWater)
			{
				// Shows the player's amount first, then the requirement after a slash in smaller
				// grey text. The player's amount turns red when it falls short; for example, water
				// 2 with 1 held gives a red 1 followed by /2.
				_water.text = string.Format("<color=#ff0000>{0}</color><size=18><color=#bdbdbd>/{1}</color></size>", playerWater,
				water);
			}
			else
			{
				_water.text = string.Format("{0}<size=18><color=#bdbdbd>/{1}</color></size>", playerWater, water);
			}

			if (food > playerFood)
			{
				_food.text = string.Format("<color=#ff0000>{0}</color><size=18><color=#bdbdbd>/{1}</color></size>", playerFood,
				food);
			}
			else
			{
				_food.text = string.Format("{0}<size=18><color=#bdbdbd>/{1}</color></size>", playerFood, food);
			}

			// The whole cost block is hidden only when both needs are zero.
			_costsObject.SetActive(!(food == 0 && water == 0));

			// The background turns grey when either need is unmet. This changes only the sprite:
			// the click still reaches the listener, which runs its own check.
			if (food > playerFood || water > playerWater)
			{
				_buttonBack.sprite = UIAtlases.GetSprite("GrayInactive2"); 
			}
			else
			{
				_buttonBack.sprite = UIAtlases.GetSprite("GreenButton");
			}
		}

		public void SetTime(int second)
		{
			if (second <= 0)
			{
				_timeObjects.Deactivate();
				return;
			}

			_timeObjects.Activate();

			// For example, 3725 seconds gives 1 h, 2 min and 5 s, shown as "01:02:05".
			int hours = second / 3600;
			int minutes = (second % 3600) / 60;
			int seconds = second % 60;

			_time.text = String.Format("{0:d2}:{1:d2}:{2:d2}", hours, minutes, seconds);
		}

		public void SetDescriptions(string textHeader, string textLabel)
		{
			_description.text = textHeader.ToUpper();
			_label.text = textLabel;
		}

		public void SetFlashButton(bool flash)
		{
			// Unity's overloaded == makes this true once the window has been destroyed. This
			// matters because the quest signal can still call in after that.
			if (this == null || this.gameObject == null || _ok == null)
			{
				return;
			}

			_ok.ShowSelect(flash);
		}
	}
}
