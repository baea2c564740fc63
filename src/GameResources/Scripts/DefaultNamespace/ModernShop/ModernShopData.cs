/*
 * Shop layout asset, created from the IAPs/ModernShop menu, holding the ordered list of rubrics
 * and the ribbon colors. The name, icon and type lists come back in rubric order, so index i in
 * each refers to the same rubric. Positions are looked up by uid or type, and each rubric's cells
 * are grouped into zero-based lines by their Line value.
 */
using System;
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace DefaultNamespace.ModernShop
{
    [CreateAssetMenu (menuName = "IAPs/ModernShop",fileName = "ModernShop")]
    public class ModernShopData : DownloadableScriptableObject
    {
        [SerializeField] private List<RibbonColors> _ribbonColorses;
        [FormerlySerializedAs("_modernShop")] [SerializeField] private List<ModernShopRubric> _modernShop;
        
        public List<string> GetRubricNames()
        {
            var names =new List<string>();
            foreach (var value in _modernShop)
            {
                names.Add(value.Uid);
            }

            return names;
        }

        public List<string> GetRubricIcons()
        {
            var icons =new List<string>();
            foreach (var value in _modernShop)
            {
                icons.Add(value.Icon);
            }

            return icons;
        }

        public List<TypeModernShopRubric> GetRubricTypes()
        {
            var types =new List<TypeModernShopRubric>();
            foreach (var value in _modernShop)
            {
                types.Add(value.Type);
            }

            return types;
        }

        public int GetRubricPosition(string uid)
        {
            // FindIndex returns -1 when no rubric has this uid.
            return _modernShop.FindIndex(x => x.Uid == uid);
        }
        
        public int GetRubricPosition(TypeModernShopRubric type)
        {
            return _modernShop.FindIndex(x => x.Type == type);
        }

        public int GetAmountLinesInRubric(int index)
        {
            var rubric = _modernShop[index];
            var amount = 0;

            for (var i = 0; i < rubric.Cells.Count; i++)
            {
                if (rubric.Cells[i].Line > amount)
                {
                    amount = rubric.Cells[i].Line;
                }  
            }
            
            return amount+1;
        }

        public List<ModernShopCell> GetCells(int indexRubric,int line)
        {
            var cells = _modernShop[indexRubric].Cells;
            // FindAll returns a new list, empty when no cell is on that line.
            return cells.FindAll(x => x.Line == line);
        }

        public List<ModernShopCell> GetCellsInRubric(TypeModernShopRubric rubricType)
        {
            // Returns the rubric's own Cells list, not a copy.
            return _modernShop.Find(x=>x.Type==rubricType).Cells;
        }
        
        public Color GetRibbonColor(TypeRibbon type)
        {
            var ribbonColor = _ribbonColorses.Find(x => x.Type == type);
            // Falls back to black when no color entry exists for the type.
            return ribbonColor != null ? ribbonColor.Color : Color.black;
        }

        [Serializable]
        public class RibbonColors
        {
            public TypeRibbon Type;
            public Color Color;
        }
    }
}
