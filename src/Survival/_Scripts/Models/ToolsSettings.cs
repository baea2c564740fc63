/*
 * Serializable tool entry holding a name, mesh object, draw and use names and damage delay.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
    [Serializable]
    public class ToolsSettings
    {
        public String Name;
        public GameObject ObjectMesh;
        public String Draw;
        public String Use;
        public float DelayDamage;
    }
}
