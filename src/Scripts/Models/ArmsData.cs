/*
 * Asset listing tools with damage, steps and cost, plus a runtime-only Broken property that Unity
 * does not serialize. Get uses Single, so a name with zero or several matches throws.
 */
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/ArmsData", fileName = "ArmsData")]
    public class ArmsData : ScriptableObject
    {
        [Serializable]
        public class Tools : Survival.Models.Tools
        {
            public int Damage;
            public int Steps;
            public int Cost;
            public bool Broken { get; set; }
        }

        [FormerlySerializedAs("list")]
        public Tools[] List;

        public Tools Get(string name)
        {
            return List.Single(x => x.Name == name);
        }
    }
}
