/*
 * Adds to the power-up panel an icon shown on both sides, a set of video markers, and optional
 * before and after texts. This Initialize is an overload of the base version and leaves the base
 * level and bonus labels untouched.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations
{
	public class PowerUpsStatusPanel : PowerUpsNetPanel
	{
		[SerializeField] private Image _imageBefore;
		[SerializeField] private Image _imageAfter;
		[SerializeField] private Text _textBefore;
		[SerializeField] private Text _textAfter;
		[SerializeField] private Image[] _forVideo;
		
		public void Initialize(string icon, bool forVideo, string textBefore = "", string textAfter = "")
		{
			_imageBefore.SetSprite(icon);
			_imageAfter.SetSprite(icon);

			// Each marker follows forVideo, and both text widths become 28 with markers or 100
			// without, keeping their heights; with no markers, the widths stay as they were.
			for (var i = 0; i < _forVideo.Length; i++)
			{
				_forVideo[i].gameObject.SetActive(forVideo);
				_textBefore.GetComponent<RectTransform>().sizeDelta = forVideo
					? new Vector2(28, _textBefore.GetComponent<RectTransform>().sizeDelta.y)
					: new Vector2(100, _textBefore.GetComponent<RectTransform>().sizeDelta.y);
				_textAfter.GetComponent<RectTransform>().sizeDelta = forVideo
					? new Vector2(28, _textAfter.GetComponent<RectTransform>().sizeDelta.y)
					: new Vector2(100, _textAfter.GetComponent<RectTransform>().sizeDelta.y);
			}
			
			// An empty textBefore hides both text labels and ignores textAfter; otherwise both
			// labels are shown and filled.
			if (textBefore.Equals(string.Empty))
			{
				Acme.Helpers.GameObjectHelpers.Deactivate(_textBefore);
				Acme.Helpers.GameObjectHelpers.Deactivate(_textAfter);
			}
			else
			{
				Acme.Helpers.GameObjectHelpers.Activate(_textBefore);
				Acme.Helpers.GameObjectHelpers.Activate(_textAfter);
				_textBefore.text = textBefore;
				_textAfter.text = textAfter;
			}
		}
	}
}
