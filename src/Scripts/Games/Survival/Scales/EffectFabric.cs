/*
 * Creates and tracks running effect objects. Create builds one IEffect per action of an effect,
 * all sharing the effect uid as UidHead and the same endings, then adds a panel view. Effects
 * leave through Remove, which is called by DeactivateEffect on a matching end signal, by ClearAll,
 * or by an effect itself when it has finished.
 */
using Survival.Scales.Interfaces;
using System;
using System.Collections.Generic;
using Survival.Scales.DataBase;
using Survival.Scales.Effects;

namespace Survival.Scales
{
    public class EffectFabric
    {
        private readonly EffectViewManager _effectViewManager;

        private List<IEffect> _effects = new List<IEffect>();

        public EffectFabric(EffectViewManager effectViewManager)
        {
            _effectViewManager = effectViewManager;
        }

        /// <summary>
        /// create object logica and set uids on change, end, characteristics
        /// </summary>
        public void Create(EffectData effect, Action<string, ChangesData> change)
        {
            List<EffectActionData> actions = effect.Actions;
            // An effect with no actions creates neither objects nor a view.
            if (actions.Count == 0)
            {
                return;
            }

            string head = effect.Uid;
            foreach (var data in actions)
            {

                IEffect item;
                // Limit actions need the bound-shifting behaviour of EffectLimit; the rest use the
                // timed Effect.
                if (data.Type == EffectType.maxLimit || data.Type == EffectType.minLimit)
                {
                    item = new EffectLimit(head, data, effect.Endings, change, Remove);
                }
                else
                {
                    item = new Effects.Effect(head, data, effect.Endings, change, Remove);
                }

                _effects.Add(item);
            }

            CreateViews(effect);
        }

        public void DeactivateEffect(string signal)
        {
            // Matches are collected first so that Remove can change _effects during the loop.
            List<IEffect> effects = _effects.FindAll(e => e.CheckToEnd(signal));
            if (effects.Count == 0)
            {
                return;
            }

            foreach (IEffect effect in effects)
            {
                Remove(effect);
            }
        }

        /// <summary>
        /// The view goes first, then Deactivate may apply the reverse change, then the object
        /// leaves the list.
        /// </summary>
        private void Remove(IEffect effect)
        {
            RemoveView(effect);
            effect.Deactivate();
            _effects.Remove(effect);
        }

        private void RemoveView(IEffect effect)
        {
            // обьек с данными по представлению эффекта
            _effectViewManager.Remove(effect.UidHead);
        }

        private void CreateViews(EffectData effectData)
        {
            if (effectData.View.IsNull())
            {
                return;
            }

            // создаем представления
            _effectViewManager.Create(effectData);
        }

        /// <summary>
        /// Walks backwards by index so that each removal does not shift the entries still to be
        /// visited.
        /// </summary>
        public void ClearAll()
        {
            int id = _effects.Count;
            for (int i = id; i > 0; i--)
            {
                IEffect effect = _effects[i - 1];
                Remove(effect);
            }
        }
    }
}
