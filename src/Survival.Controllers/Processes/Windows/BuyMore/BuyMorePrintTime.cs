/*
 * Writes a duration as whole hours when it is under one day and as whole days otherwise. The unit
 * word comes from a three-entry array: entry 0 for a count of 1, entry 1 for 2, and entry 2 for
 * any other count. The Text component is fetched lazily, so Set works even when it runs before
 * Unity calls Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
    [RequireComponent(typeof(Text))]
    public class BuyMorePrintTime : MonoBehaviour
    {
        private Text _text;

        public BuyMorePrintTime() {
        }

        private void Start() => _text = GetComponent<Text>();

        public void Set(int timeInSeconds, string[] hours, string[] days)
        {
            // Set can be called by the owning view before this component's Start has run, so the
            // Text is fetched here in that case.
            if (_text == null)
            {
                Start();
            }

            // Integer division truncates: 5400 s gives 1 hour, 7200 s gives 2, 1800 s gives 0 and
            // uses hours[2], and 172800 s falls to the day branch as 2 days.
            if (timeInSeconds < 86400)
            {
                int h = (int) (timeInSeconds / 3600);
                _text.text = h + " ";
                if (h == 1)
                {
                    _text.text += hours[0];
                }
                else if (h == 2)
                {
                    _text.text += hours[1];
                }
                else
                {
                    _text.text += hours[2];
                }
            }
            else
            {
                int d = (int) (timeInSeconds / 86400);
                _text.text = d + " ";
                if (d == 1)
                {
                    _text.text += days[0];
                }
                else if (d == 2)
                {
                    _text.text += days[1];
                }
                else
                {
                    _text.text += days[2];
                }
            }
        }
    }
}
