/*
 * Map window prefab that stores one exit callback from Listen and calls it in LateUpdate when
 * Escape is released. Unlisten clears it, so Escape then does nothing. Attach and Detach hand a
 * panel this transform or ask it to detach.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using System;
using UnityEngine;

namespace Survival.Map
{
    public class MapView : AbstractWindowPrefab
    {
        private Action _onExit;


        public void Listen(Action onExit)
        {
            _onExit = onExit;
        }

        public override void Unlisten()
        {
            _onExit = null;
        }

        public void Attach(IPanel panel)
        {
            panel.Attach(transform);
        }

        public void Detach(IPanel panel)
        {
            panel.Detach();
        }

        private void LateUpdate()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                _onExit?.Invoke();
            }
        }
    }
}
