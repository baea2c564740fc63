/*
 * Shows queued text values one at a time in a fixed pool of Text objects, one every 0.35 seconds
 * from a single coroutine. Show queues a value and starts the coroutine. Unlisten stops the
 * coroutine and hides the pool, and Listen resumes any values still queued.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIExpiriencePanel : MonoBehaviour
    {
        [SerializeField]
        private Text[] _objects;

        private List<string> _list = new List<string>();

        private Coroutine _routine;

        public void Show(string amount)
        {
            // Values that arrive while the panel is inactive are dropped, since a coroutine cannot
            // start on an inactive object.
            if (!gameObject.activeInHierarchy)
                return;
            
            _list.Add(amount);

            // The running coroutine will pick up the new value.
            if (_routine != null)
            {
                return;
            }

            _routine = StartCoroutine(ShowElement());
        }

        private IEnumerator ShowElement()
        {
            while (_list.Count > 0)
            {
                // If every Text is active, nothing is removed and the same value is retried after
                // the wait. A Text becomes free only when something deactivates it.
                var point = _objects.FirstOrDefault(f => !f.gameObject.activeSelf);

                if (point != null)
                {
                    point.text = _list[0];
                    point.gameObject.SetActive(true);

                    // For example, after two Show calls in a row, the first value appears at once
                    // and the second appears 0.35 seconds later in the next free Text.
                    _list.RemoveAt(0);
                }

                yield return new WaitForSeconds(.35f);
            }

            _routine = null;
        }

        public void Listen()
        {
            if (_list.Count == 0)
                return;
            
            if (gameObject && gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                _routine = StartCoroutine(ShowElement());
            }
        }

        /// <summary>
        /// Queued values are kept, so a later Listen shows them.
        /// </summary>
        public void Unlisten()
        {
            if (_routine != null)
            {
                try
                {
                    StopCoroutine(_routine);
                    _routine = null;
                }
                catch
                {
                    return;
                }
            }

            foreach (var obj in _objects)
            {
                // Unity's null check also skips Text objects that have been destroyed.
                if (obj)
                {
                    obj.gameObject.SetActive(false);
                }
            }
        }
    }
}
