/*
 * Adds purchased-process icons to the need-more view. Set destroys the previous icons and creates
 * one per process from the prefab, in data order. SetTimers then writes each icon's remaining time
 * by the same index. Remaining times under a day are shown as HH:MM:SS, and longer ones as whole
 * days with the day words saved by the last Set.
 */
using System.Collections.Generic;
using Survival.Controllers.Processes.Windows.BuyMore;
using UnityEngine;

namespace Survival.Controllers.Windows.NeedMore
{
    public class NeedMoreProcessesView2 : NeedMoreProcessesView
    {
        [SerializeField] private Transform _icons;
        [SerializeField] private NeedMoreIcon _prefab;

        /// <summary>
        /// Saved by Set for CreateStringFromTime, so Set must run before SetTimers can show a day
        /// count.
        /// </summary>
        private string[] _days;
        
        private List<NeedMoreIcon> _list = new List<NeedMoreIcon>();

        public void Set(List<ProcessesManager.PurchasedProcesses> data, string[] hours, string[] days, int[] time)
        {
            _days = days;
            ClearList();
            for (int i = 0; i < data.Count; i++)
            {
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the icon container, not its world placement.
                var icon = Instantiate(_prefab, _icons, false);
                // time must have at least as many entries as data, because it is indexed in step
                // with it.
                icon.Set(data[i].Id, time[i], hours,days);
                _list.Add(icon);
            }
        }

        public void RemoveTimer(int index)
        {
            // Out-of-range indices and destroyed entries are ignored, so a stale index does
            // nothing.
            if (index < 0 || 
                index >= _list.Count ||
                _list[index] == null)
            {
                return;
            }
            Destroy(_list[index].gameObject);
            _list.RemoveAt(index);
        }
        
        private void ClearList()
        {
            foreach (NeedMoreIcon timer in _list)
            {
                Destroy(timer.gameObject);
            }
            _list.Clear();
        }

        public void SetTimers(float[] remainingTime)
        {
            // remainingTime must have at least _list.Count entries, because it is indexed in step
            // with the icons.
            for (int i = 0; i < _list.Count; i++)
            {
                _list[i].SetTimer(CreateStringFromTime(remainingTime[i]));
            }
        }
        
        private string CreateStringFromTime(float time)
        {            
            // Fractions of a second are truncated before splitting. For example, 3725.4 gives
            // 3725, shown as 01:02:05.
            int intTime = (int)time;
            if (time < 86400)
            {
                int hour = (int) (intTime / 3600);
                int minutes = (int) (intTime % 3600 / 60);
                int seconds = (int) (intTime % 3600 % 60);
                return hour.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
            }

            // Whole days with the same one, two and other choice as BuyMorePrintTime: 90000 s
            // gives 1 with _days[0], and 259200 s gives 3 with _days[2].
            int d = (int) (intTime / 86400);
                
            if (d == 1)
            {
                return d + " " + _days[0];
            }
            if (d == 2)
            {
                return d + " " + _days[1];
            }
                
            return d + " " + _days[2];
        }
    }
}
