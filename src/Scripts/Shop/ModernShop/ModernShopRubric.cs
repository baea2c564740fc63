/*
 * Serializable rubric record: a uid, an icon, a rubric type and its list of cell configurations,
 * which the constructor starts as an empty list.
 */
using System.Collections.Generic;

namespace DefaultNamespace.ModernShop
{
    [System.Serializable]
    public class ModernShopRubric
    {
        public string Uid;
        public TypeModernShopRubric Type;
        public string Icon;
        public List<ModernShopCell> Cells;

        public ModernShopRubric(string uid, string icon, TypeModernShopRubric type)
        {
            Uid = uid;
            Icon = icon;
            Type = type;
            Cells = new List<ModernShopCell>();
        }
    }
}
