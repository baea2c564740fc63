/*
 * Config asset of effects. An effect has a uid, an optional view, a list of actions and the
 * signals that end it; each action is a change to one characteristic, repeated every RepeatTime
 * seconds. GetOnStart matches a state message against uid plus ".on", the suffix
 * CharacteristicScale appends when a state begins. GetWindowView turns an effect's actions into
 * display rows.
 */
using System;
using System.Collections.Generic;
using Survival.Models;
using Survival.Scales.Characteristics;
using UnityEngine;

namespace Survival.Scales.DataBase
{
    [Serializable]
    public class EffectActionData
    {
        public string Characteristic;
        public EffectType Type;
        /// <summary>
        /// Target value for add, down and up, and the shift applied to the bound for minLimit and
        /// maxLimit.
        /// </summary>
        public int Goal;
        public int Value;
        /// <summary>
        /// Seconds between applications; 0 means a single application.
        /// </summary>
        public int RepeatTime;
        /// <summary>
        /// вывод значения после окончания эффекта на противоположное значение
        /// </summary>
        public bool IsInvertOnEnd;

        public string Localization;
        public string Icon;
    }

    [Serializable]
    public class EffectData
    {
        public string Uid;
        public EffectViewData View;
        public List<EffectActionData> Actions;
        public List<EndEffect> Endings;
        public bool IsSaveNeed;

        /// <summary>
        /// параллельное выполнение
        /// </summary>
        public bool IsParallel;

        public string HintKey;
    }

    [CreateAssetMenu(menuName = "Survival/EffectsData", fileName = "EffectsData")]
    public class EffectsData : DownloadableScriptableObject
    {
        public const string ON = ".on";
        public const string OFF = ".off";

        [SerializeField]
        private List<EffectData> _effects;

        public EffectData GetOnStart(string uid)
        {
            return _effects.Find(e => e.Uid + ON == uid);
        }

        public List<WindowView> GetWindowView(string uid)
        {
            var views = new List<WindowView>();

            EffectData effect = _effects.Find(e => e.Uid == uid);
            if (effect == null || effect.Actions == null)
            {
                return views;
            }

            foreach (EffectActionData action in effect.Actions)
            {
                // Limit actions show Goal and the others show Value, always as an absolute number:
                // maxLimit with Goal -20 reads "20". An unknown uid or null Actions gives an empty
                // list.
                int value = action.Type != EffectType.maxLimit && action.Type != EffectType.minLimit ? action.Value : action.Goal;
                var view = new WindowView { Localization = action.Localization, Icon = action.Icon, Value = Math.Abs(value).ToString() };
                views.Add(view);
            }

            return views;
        }
    }
}
