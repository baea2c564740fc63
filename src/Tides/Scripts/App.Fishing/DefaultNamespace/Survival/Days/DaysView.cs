/*
 * Panel that shows the day count and moves sun-state icons.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Days
{
    public class DaysView : AbstractPanel
    {
        [SerializeField] private Text _amountDays;
        [SerializeField] private List<Image> _states;

        public void RotateSun(float state)
        {
            for (int i = 0; i < _states.Count; i++)
            {
                // Icon i sits at 96*state - 48*i + 123. For example, at state 0.5, icon 3 gives 27
                // and is white, while icon 2 gives 75 and is gray.
                var z = 96 * state - i * 48 + 27 + 96;
                _states[i].transform.localPosition = new Vector3(_states[i].transform.localPosition.x, z);
                _states[i].color = z <= 72 ? Color.white : Color.gray;
            }
        }

        public void SetDays(int amount)
        {
            _amountDays.text = amount.ToString();
        }
    }
}
