/*
 * HUD panel adapter that turns EffectViewData into sprites from UIAtlases and drives the
 * UiEffectPanel view. The panel has one shared background, set by every add or change that carries
 * a background image and cleared by any removal. It shows one icon per effect uid.
 */
using Acme.Gui.Interfaces;
using ModestTree;
using Other.UISupport;
using Survival.Scales.DataBase;
using Survival.Scales.UI;
using UnityEngine;
using Zenject;

namespace Survival.Scales
{
    /// <summary>
    ///     Панель эффектов
    /// </summary>
    public class EffectPanelManager : IHud, IPanel
    {
        private readonly UiEffectPanel _view;
        private readonly DiContainer _di;

        public EffectPanelManager(UiEffectPanel uiEffectPanel, DiContainer di)
        {
            _view = uiEffectPanel;
            _di = di;
        }

        public string Uid => "EffectPanelManager";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Places the panel at sibling index 1 under the parent, which sets its draw order
            // among the parent's other children.
            _view.transform.SetSiblingIndex(1);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// An empty background id leaves the current background as it is, and an empty icon id adds
        /// no icon.
        /// </summary>
        public void AddEffect(string uid, EffectViewData view, string hintKey)
        {
            SetBackground(view.Background);
            string imgUid = view.Icon.Image;
            if (imgUid.IsEmpty())
            {
                return;
            }

            Sprite sprite = UIAtlases.GetSprite(imgUid);
            float fill = view.Icon.Fill;
            _view.AddEffect(uid, sprite, fill, _di, hintKey);
        }

        /// <summary>
        /// Unlike AddEffect, an empty icon id clears the icon shown for uid.
        /// </summary>
        public void ChangeEffect(string uid, EffectViewData view, string hintKey)
        {
            SetBackground(view.Background);
            string imgUid = view.Icon.Image;
            if (imgUid.IsEmpty())
            {
                _view.ClearEffect(uid);
                return;
            }

            Sprite sprite = UIAtlases.GetSprite(imgUid);
            float fill = view.Icon.Fill;
            _view.ChangeEffect(uid, sprite, fill, hintKey);
        }

        /// <summary>
        /// Clears the shared background as well as this uid's icon.
        /// </summary>
        public void RemoveEffect(string uid)
        {
            _view.ClearBackground();
            _view.ClearEffect(uid);
        }

        private void SetBackground(ViewData background)
        {
            string id = background.Image;
            if (id.IsEmpty())
            {
                return;
            }

            float fill = background.Fill;
            Sprite sprite = UIAtlases.GetSprite(id);
            _view.SetBackGround(sprite, fill);
        }
    }
}
