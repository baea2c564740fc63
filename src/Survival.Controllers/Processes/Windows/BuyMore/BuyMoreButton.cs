/*
 * Buy button that shows the video option when the cost is zero and the paid option when it is
 * positive, and writes the cost as text either way.
 */
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
	public class BuyMoreButton : UISimpleButton
	{
		[SerializeField] private GameObject _videoButton;
		[SerializeField] private GameObject _moneyButton;
		[SerializeField] private Text _cost;

		public void Set(int cost)
		{
			_videoButton.SetActive(cost == 0);
			_moneyButton.SetActive(cost > 0);
			_cost.text = cost.ToString();
		}
	}
}
