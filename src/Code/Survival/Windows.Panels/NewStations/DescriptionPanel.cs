/*
 * Shows a level label, an icon looked up by sprite name and a description; the icon is skipped
 * when no Image is assigned.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations
{
	public class DescriptionPanel : MonoBehaviour
	{
		[SerializeField] private Text _level;
		[SerializeField] private Image _icon;
		[SerializeField] private Text _description;
		
		public void Set(string level, string icon, string description)
		{
			_level.text = level;
			if (_icon)
			{
				_icon.SetSprite(icon);
			}
			_description.text = description;
		}
	}
}
