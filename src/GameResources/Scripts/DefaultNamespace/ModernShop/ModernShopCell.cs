/*
 * Serializable shop cell entry: type, uid, ribbon, and Line, its row index.
 */
using System;
using UnityEngine;

namespace DefaultNamespace.ModernShop
{
    [Serializable]
    public class ModernShopCell
    {
        public TypeModernShopCell Type;
        public string Uid;
        public int Line;
        public TypeRibbon Ribbon;
    }
}
