/*
 * Icon for one purchased process. It sets its sprite from the process id, prints the process's
 * total duration through BuyMorePrintTime, and shows a separately updated remaining-time string.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
    [RequireComponent(typeof(Image))]
    public class NeedMoreIcon : MonoBehaviour
    {
        [SerializeField] private BuyMorePrintTime _printTime;
        [SerializeField] private Text _timer;
        private Image _icon;
        
        public void Set(int index, int timeInSeconds, string[] hours, string[] days)
        {
            // Fetched on every Set, so the icon works straight after Instantiate, before any Unity
            // callback has run.
            _icon = GetComponent<Image>();
            UISupport.SetSprite(_icon, "Cell-" + index);
            _printTime.Set(timeInSeconds, hours, days);
        }

        public void SetTimer(string remainingTime)
        {
            _timer.text = remainingTime;
        }
    }
}
