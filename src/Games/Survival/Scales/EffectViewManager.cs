/*
 * Keeps the uids of the effects currently shown and forwards add, change and remove calls to
 * EffectPanelManager. It allows one shown entry per uid prefix, meaning the text before the first
 * '.'.
 */
using System.Collections.Generic;
using Survival.Scales.DataBase;
using UnityEngine.UI;

namespace Survival.Scales
{
    public class EffectViewManager
    {
        private readonly EffectPanelManager _effectPanelManager;

        private Image _background;

        private List<string> _effects = new List<string>();

        public EffectViewManager(EffectPanelManager effectPanelManager)
        {
            _effectPanelManager = effectPanelManager;
        }

        /// <summary>
        /// When a shown uid already has the same prefix, it is replaced by the new uid and the
        /// panel entry is changed instead of a second one being added.
        /// </summary>
        public void Create(EffectData effect)
        {
            EffectViewData view = effect.View;
            string uid = effect.Uid;
            string head = uid.Split('.')[0];
            string oldUid = _effects.Find(e => e.Split('.')[0] == head);
            if (oldUid != null)
            {
                _effects.Remove(oldUid);
                _effects.Add(uid);
                _effectPanelManager.ChangeEffect(uid, view, effect.HintKey);
            }
            else
            {
                _effects.Add(uid);
                _effectPanelManager.AddEffect(uid, view, effect.HintKey);
            }
        }

        /// <summary>
        /// The panel is told only when the uid was listed. EffectFabric calls this once per action
        /// of an effect, so repeated removals of the same uid reach the panel only once.
        /// </summary>
        public void Remove(string uid)
        {
            if (_effects.Remove(uid))
            {
                _effectPanelManager.RemoveEffect(uid);
            }
        }
    }
}
