/*
 * Holds the runtime state of one characteristic scale, built on a serializable Settings block. The
 * current Value, two timers and an alert step are kept here. Uid, Start, Period, Maximum and
 * Regenerate read from Settings. The Maximum and Regenerate setters write into the Settings
 * instance passed to the constructor, not into a copy, so every holder of that instance sees the
 * change. Normalized divides Value by Maximum, and CurrentColor samples the gradient at that
 * fraction.
 */
using System;
using UnityEngine;
using Survival.Signals;
using Survival.Scales.Interfaces;
using Survival.Windows.Panels;
using Zenject;

namespace Survival.Scales.Statuses
{
    [Serializable]
    public class Status : IStatus
    {
        [Serializable]
        public class Settings
        {
            public string Uid;
            public bool Limit;
            public int Maximum;
            public int Start;
            public int Decreasing;
            public float Delay;
            public float PeriodAdv;
            public int Damage;
            public float DelayDamage;
            public int RegenerateValue;
            public float RegeneratePeriod;
            public Gradient Gradient;
            public int[] Alerts;
        }

        public Status(Settings data)
        {
            _data = data;
        }

        private readonly Settings _data;

        [Inject]
        private readonly ICharacteristicManager _characteristicsManager;
        
        public string Uid {get{return _data.Uid;}}
        public int Value {get; private set;}

        public float TimerAdv
        {
            get;
            set;
        }

        public float Timer
        {
            get;
            set;
        }

        public float Period
        {
            get
            {
                return _data.PeriodAdv;
            }
        }

        public int Start
        {
            get
            {
                return _data.Start;
            }
        }

        public int Maximum
        {
            get
            {
                return _data.Maximum;
            }
            set
            {
                _data.Maximum = value;
            }
        }

        public int Regenerate
        {
            get
            {
                return _data.RegenerateValue;
            }
            set
            {
                _data.RegenerateValue = value;
            }
        }

        private float _nextTimeDamage;

        public void SetValue(int value)
        {
            Value = value;
        }
        public int CurrentAlertStep {get;set;}

        public float Normalized()
        {
            // Uses float division, so a Maximum of 0 yields infinity or NaN instead of throwing.
            // For example, Value 30 and Maximum 120 give 0.25.
            return (float)Value / (float)Maximum;
        }

        public Color CurrentColor()
        {
            return _data.Gradient.Evaluate(Normalized());
        }

        public float CurrentAlertNormilized()
        {
            // Alerts holds percentages, so an entry of 25 at CurrentAlertStep becomes 0.25.
            // CurrentAlertStep must stay within the bounds of Alerts, or the indexing throws.
            return (float) _data.Alerts[CurrentAlertStep] / 100f;
        }
    }
}
