/*
 * Timed change of one characteristic, with one object per effect action. The constructor schedules
 * the first application after RepeatTime seconds using DOTween. Each application passes the
 * ChangesData to the change callback and reschedules itself while RepeatTime is not zero. The
 * effect ends when EffectFabric finds one of its end signals or when a one-shot run finishes. With
 * IsInvertOnEnd, it applies the negated change once on deactivation if it has acted.
 */
using DG.Tweening;
using ModestTree;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace Survival.Scales.Effects
{
    public class Effect : IEffect
    {
        private string _uid;

        /// <summary>
        /// Never assigned, so it is false and the delays follow Unity's time scale.
        /// </summary>
        private bool _ignoreUnityTimeScale;

        public string UidHead { get; private set; }

        private List<string> _signalsToEnd;

        private int _loopTime;

        private Tween _tween;

        private Action<string, ChangesData> _onEffect;

        private Action<IEffect> _doRemove;

        private string _caracteristicUid;

        private ChangesData _changesData;

        private bool _isInvertOnEnd;
        private bool _isKilled;
        private bool _isActed;

        public Effect(string head, EffectActionData data, List<EndEffect> endings, Action<string, ChangesData> change, Action<IEffect> remove)
        {
            UidHead = head;

            _caracteristicUid = data.Characteristic;
            // The change source is the effect uid up to the first '.', which
            // CharacteristicsManager compares with "Time".
            _changesData = new ChangesData(data.Type, data.Goal, data.Value, UidHead.Split('.')[0]);

            _uid = $"{UidHead}.{_caracteristicUid}";

            _onEffect = change;
            _doRemove = remove;

            InitEnding(endings);

            _loopTime = data.RepeatTime;
            _isInvertOnEnd = data.IsInvertOnEnd;
            _tween = DOVirtual.DelayedCall(_loopTime, StartLoop, _ignoreUnityTimeScale);
        }

        private void StartLoop()
        {
            Act();
        }

        private void Act()
        {
            if (_isKilled) { return; }
            _onEffect(_caracteristicUid, _changesData);
            _isActed = true;
            // RepeatTime 5 gives an application every 5 seconds until deactivated. With 0 the
            // effect runs once and then removes itself, unless it must stay alive to invert on
            // end.
            if (_loopTime != 0)
            {
                _tween = DOVirtual.DelayedCall(_loopTime, Act, _ignoreUnityTimeScale);
                return;
            }

            if (_isInvertOnEnd)
            {
                return;
            }

            _doRemove(this);
        }

        private void InitEnding(List<EndEffect> endings)
        {
            _signalsToEnd = new List<string>();
            // на всякий случай
            if (endings.Count == 0)
            {
                _signalsToEnd.Add(UidHead + ".off");
            }

            foreach (EndEffect endEffect in endings)
            {
                // Other end types are logged and skipped; an empty EndValue also maps to
                // "<uid>.off".
                if (endEffect.End != EndType.signal)
                {
                    Debug.LogErrorFormat("[{0}] нужно реализовать варианты окончания эффекта, кроме сигнала!\n", GetType());
                    continue;
                }

                string end = endEffect.EndValue.IsEmpty() ? UidHead + ".off" : endEffect.EndValue;
                _signalsToEnd.Add(end);
            }
        }

        public bool CheckToEnd(string signal)
        {
            return _signalsToEnd.Contains(signal);
        }

        public void Deactivate()
        {
            // если укладывается в один раз, не вывывать, инициализация с последующей выгрузкой еще действия не успели выполнить
            if (_isInvertOnEnd && _isActed)
            {
                _changesData.Goal = -_changesData.Goal;
                _changesData.Value = -_changesData.Value;
                _onEffect(_caracteristicUid, _changesData);
            }
            // Set before the kill: Kill(true) completes the delayed call, which would run Act, and
            // this flag makes Act return at once.
            _isKilled = true;
            // если вышли из игры
            _tween.Kill(true);
        }
    }
}
