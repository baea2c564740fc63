/*
 * Panel view that attaches panels under its own transform and reports readiness from Start, after
 * one frame and then the end of the following frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Views
{
	public class HudPanelView : AbstractPanelWindowPrefab
	{
		private Action _onInitialized;

		public void Listen(Action onInitialized)
		{
			_onInitialized = onInitialized;
		}
		
		public override void Unlisten()
		{
		}

		public override void Attach(IPanel panel)
		{
			panel.Attach(transform);
		}

		public override void Detach(IPanel panel)
		{
			panel.Detach();
		}

		private void Start()
		{
			StartCoroutine(OnInitialize());
		}

		private IEnumerator OnInitialize()
		{
			yield return 0;
			yield return new WaitForEndOfFrame();
			
			// Listen must have set the callback by now; with none set, Invoke throws.
			_onInitialized.Invoke();
		}

	}
}
