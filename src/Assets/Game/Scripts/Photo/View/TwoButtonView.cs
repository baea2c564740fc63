/*
 * Sliding result window that shows a captured picture with share, save and close buttons. Listen
 * routes the three callbacks, and the close callback also goes to the base window's ListenClose.
 * ShowHint fires the Show trigger on an Animator found on the same object.
 */
using System;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.PhotoMode.View
{
	public class TwoButtonView : SlidingWindowPrefab
	{
		[SerializeField] private UISimpleButton _share;
		[SerializeField] private UISimpleButton _save;
		[SerializeField] private UISimpleButton _close;
		[SerializeField] private Image _picture;
		private Animator _hint;

		private void Awake()
		{
            _hint = GetComponent<Animator>();
            // A missing Animator is only logged. ShowHint then does nothing.
            if(_hint == null)
            {
                Debug.LogErrorFormat("[{0}] can't find animator!", GetType());
            }
		}

		public void Listen(
			Action onShare,
			Action onSave,
			Action onClose
		)
		{
			_save.Listen(onSave);
			_share.Listen(onShare);
			_close.Listen(onClose);
			
			ListenClose(onClose);
		}

		public void SetImage(Sprite sprite)
		{
			_picture.sprite = sprite;
		}

		public void ShowHint()
		{
			if(_hint == null)
				return;
			_hint.SetTrigger("Show");
		}

		public override void Unlisten()
		{
			_save.Unlisten();
			_share.Unlisten();
			_close.Unlisten();
		}
	}
}
