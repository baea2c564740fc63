/*
 * Panel that lists active effect widgets over an optional tinted background. AddEffect
 * instantiates a UiEffect under the group, injects the given container into its hint component and
 * tracks the widget. ChangeEffect and ClearEffect look up a tracked widget by the part of its uid
 * before the first dot, so a variant uid updates or clears the widget created for a sibling
 * variant. ClearEffect starts the Off animation and destroys the object one second later.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Utils;
using Survival.Scales.Statuses;
using Survival.Views.HintStatus;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Enumerable = System.Linq.Enumerable;
using Object = UnityEngine.Object;

namespace Survival.Scales.UI
{
    public class UiEffectPanel : AbstractPanel
    {
        [SerializeField] private Transform _group;
        [SerializeField] private Image _background;
        [SerializeField] private UiEffect _effectPrefab;

        #region Background------------------------------------------

        public void SetBackGround(Sprite image, float alpha)
        {
            // An alpha below 0.01 hides the background instead of drawing a nearly invisible
            // sprite.
            if (alpha < 0.01)
            {
                ClearBackground();
                return;
            }

            _background.sprite = image;
            var color = _background.color;
            color.a = alpha;
            _background.color = color;
            _background.enabled = true;
        }

        public void ClearBackground()
        {
            _background.enabled = false;
        }

        #endregion Background-------------------------------------

        #region Effects-------------------------------------

        private List<UiEffect> _effects = new List<UiEffect>();

        public void AddEffect(string uid, Sprite icon, float fill, DiContainer di, string hintKey)
        {
            var uiEffect = Instantiate(_effectPrefab, _group);
            uiEffect.Initialize(uid, icon, fill);
            var hint = uiEffect.GetComponent<HintStatusComponent>();
            hint.SetUid(hintKey);
            // Unity's Instantiate performs no Zenject injection, so the container passed in is
            // applied to the hint's GameObject here.
            di.InjectGameObject(hint.gameObject);

            _effects.Add(uiEffect);
        }

        public void ChangeEffect(string uid, Sprite icon, float fill, string hintKey)
        {
            // Only the first match changes. With tracked uid 'cold.1', a call for 'cold.2' matches
            // on the head 'cold', updates that widget and sets its Uid to 'cold.2'.
            var changeI = _effects.Find(e => GetHead(e.Uid) == GetHead(uid));
            if (changeI == null)
                return;
            changeI.GetComponent<HintStatusComponent>().SetUid(hintKey);
            changeI.Change(uid, icon, fill);
        }

        public void ClearEffect(string uid)
        {
            var clearI = _effects.Find(e => GetHead(e.Uid) == GetHead(uid));
            if (clearI == null)
                return;

            clearI.Off();
            _effects.Remove(clearI);
            // The widget leaves the list at once so later lookups skip it. The object itself stays
            // for one more second while the Off trigger plays.
            Destroy(clearI.gameObject, 1f);
        }

        private string GetHead(string uid)
        {
            // A uid with no dot returns the whole string as its head.
            return uid.Split('.')[0];
        }

        #endregion Effects-------------------------------------
    }
}
