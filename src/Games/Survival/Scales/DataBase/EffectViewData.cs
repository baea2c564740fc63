/*
 * Serializable pair of images for an effect's panel entry, plus WindowView, a flat text row built
 * by EffectsData.GetWindowView.
 */
using ModestTree;
using System;

namespace Survival.Scales.DataBase
{
    [Serializable]
    public class EffectViewData
    {
        public ViewData Background;
        public ViewData Icon;

        /// <summary>
        /// True only when neither the icon nor the background has an image id; EffectFabric then
        /// creates no view.
        /// </summary>
        public bool IsNull()
        {
            return Icon.Image.IsEmpty() && Background.Image.IsEmpty();
        }
    }

    public class WindowView
    {
        public string Localization;
        public string Icon;
        public string Value;
    }
}
