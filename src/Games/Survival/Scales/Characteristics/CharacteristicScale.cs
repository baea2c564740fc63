/*
 * Bounded integer scale whose value moves by ChangesData and which maps that value onto named
 * sub-intervals called states. Each time Value is set, RefreshCurrentState finds the first state
 * containing the value. When that state differs from the previous one, it reports
 * "<scale>.<state>.on" for the new state and "<scale>.<state>.off" for the old one through the
 * callback given at construction. Min and Max come from Interval and can be shifted by limit
 * effects. The scale named "Time" wraps around instead of stopping at Max.
 */
using System;
using System.Collections.Generic;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using UnityEngine;

namespace Survival.Scales.Characteristics
{
    [Serializable]
    public class CharacteristicScale : Interval, ICharacteristic, IMinMax
    {
        private int _value;
        /// <summary>
        /// True only for the scale whose uid is "Time". On that scale increments wrap around, and a
        /// state may have Min greater than Max so that it spans the wrap point.
        /// </summary>
        private readonly bool _loop;

        // множество состояний
        private readonly Interval[] _states;

        /// <summary>
        /// States are built in the order of data.Intervals, and that order decides which state wins
        /// when ranges overlap.
        /// </summary>
        public CharacteristicScale(CharacteristicData data, Action<string> onChangeState) : base(data.Uid, data.CommonRange.Min, data.CommonRange.Max)
        {
            _loop = data.Uid == "Time";

            _onChangeState = onChangeState;
            List<RangeName> intervals = data.Intervals;
            if (intervals == null)
            {
                _states = new Interval[0];
                return;
            }

            int size = intervals.Count;
            var states = new Interval[size];

            for (int i = 0; i < size; i++)
            {
                RangeName rangeName = intervals[i];
                var state = new Interval(rangeName.Name, rangeName.Min, rangeName.Max);
                states[i] = state;
            }

            _states = states;

            // Assigned last because the setter runs RefreshCurrentState, which needs _states and
            // _onChangeState in place. This emits ".on" for the initial state.
            Value = data.Value;
        }

        public int Value
        {
            get { return _value; }
            private set
            {
                _value = value;
                RefreshCurrentState();
            }
        }

        public Interval CurrentState { get; private set; }

        public void Initialize(int value)
        {
            Value = value;
        }

        private void IncValue(int increment)
        {
            IncValue(increment, Min, Max);
        }

        /// <summary>
        /// The new value is clamped to the overlap of [min, max] and the scale's own [Min, Max]. On
        /// a looping scale the sum is wrapped first: with Min 0, Max 24, Value 23 and increment 2,
        /// 25 % 24 + 0 gives 1.
        /// </summary>
        private void IncValue(int increment, int min, int max)
        {
            int oldValue = Value + increment;
            int low = Math.Max(min, Min);
            int top = Math.Min(max, Max);
            if (_loop) { oldValue = (oldValue % Max) + Min; }
            Value = Mathf.Clamp(oldValue, low, top);
        }

        /// <summary>
        /// Max never drops below Min.
        /// </summary>
        private void IncMax(int increment)
        {
            int oldValue = Max + increment;
            Max = Mathf.Clamp(oldValue, Min, int.MaxValue);
        }

        /// <summary>
        /// Min never rises above Max.
        /// </summary>
        private void IncMin(int increment)
        {
            int oldValue = Min + increment;
            Min = Mathf.Clamp(oldValue, int.MinValue, Max);
        }

        public void Change(ChangesData data)
        {
            EffectType type = data.Type;
            int goal = data.Goal;
            int value = data.Value;

            switch (type)
            {
                // Moves Value toward goal by value without passing it. Value 10, goal 4, value 3
                // gives sign -1, bounds [4, 10] and a result of 7. When Value equals goal the sign
                // is 0 and nothing changes.
                case EffectType.add:
                    {
                        int flag = Math.Sign(goal - Value);
                        int max = Math.Max(goal, Value);
                        int min = Math.Min(goal, Value);
                        IncValue(flag * value, min, max);
                        break;
                    }
                // Lowers Value by value but not below goal, and does nothing once Value is at or
                // under goal. Value 10, goal 8, value 5 ends at 8.
                case EffectType.down:
                    {
                        if (Value <= goal)
                        {
                            return;
                        }

                        IncValue(-value, goal, Max);
                        break;
                    }
                // Mirror of down: raises Value by value, up to goal at most.
                case EffectType.up:
                    {
                        if (Value >= goal)
                        {
                            return;
                        }

                        IncValue(value, Min, goal);
                        break;
                    }
                // For limit types goal is a shift of the bound, not a target. Value and
                // CurrentState are not touched here.
                case EffectType.minLimit:
                    {
                        IncMin(goal);
                        break;
                    }
                case EffectType.maxLimit:
                    {
                        IncMax(goal);
                        break;
                    }
                // Plain step by value inside [Min, Max]. Any other effect type falls through the
                // switch with no change.
                case EffectType.increment:
                    {
                        IncValue(value);
                        break;
                    }
            }
        }

        /// <summary>
        /// The bounds may be given in either order, and the test is inclusive at both ends.
        /// </summary>
        private bool InRange(int value, int a, int b)
        {

            int min = Math.Min(a, b);
            int max = Math.Max(a, b);
            bool border = min > value || value > max;
            return !border;
        }

        private void RefreshCurrentState()
        {
            Interval oldState = CurrentState;
            CurrentState = null;
            // The first match in _states wins. A state with Min greater than Max matches only on
            // the looping scale, from the scale Min up to state.Max or from state.Min up to the
            // scale Max; the plain check below never matches it.
            foreach (Interval state in _states)
            {
                // при циклическом увеличении
                if (_loop && state.Min > state.Max)
                {
                    // от мин до мах
                    if (InRange(Value, Min, state.Max) || InRange(Value, state.Min, Max))
                    {
                        CurrentState = state;
                        break;
                    }
                }

                // от начала до предела
                if (state.Min <= _value && _value <= state.Max)
                {
                    CurrentState = state;
                    break;
                }
            }

            // No state contains the value, so only the old state is switched off. CurrentState
            // stays null, so the next refresh has no old state to report.
            if (CurrentState == null)
            {
                SendChangeState(oldState, ".off");
                return;
            }

            // The new state's ".on" is sent before the old state's ".off".
            if (oldState != CurrentState)
            {
                SendChangeState(CurrentState, ".on");
                SendChangeState(oldState, ".off");
            }
        }

        #region States

        private readonly Action<string> _onChangeState;

        /// <summary>
        /// Null states are ignored. The message has the form
        /// "&lt;scale&gt;.&lt;state&gt;&lt;ending&gt;", where the scale part is the uid passed to
        /// the base Interval.
        /// </summary>
        private void SendChangeState(IMinMax state, string ending)
        {
            if (state == null)
            {
                return;
            }
            string name = $"{Name}.{state.Name}";
            _onChangeState(name + ending);
        }

        #endregion
    }
}
