/*
 * Sprite id looked up in UIAtlases, plus a fill amount passed with it to the effect panel.
 */
using System;

namespace Survival.Scales.DataBase
{
    [Serializable]
    public class ViewData
    {
        public string Image;
        public float Fill;
    }
}
