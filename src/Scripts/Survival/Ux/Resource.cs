/*
 * Serializable resource settings with defaults Min 1, Max 4, Refresh 240 and Health 10, plus a
 * per-instance record whose Time starts at -1.
 */
using System;
using Things.Enums;
using UnityEngine;

namespace Survival.Ux
{
    [System.Serializable]
    public class Resource
    {
        public string Uid;
        public string Item;
        public ThingUse Types;
        public int Min = 1;
        public int Max = 4;
        public int Refresh = 240;
        public int Health = 10;
    }

    public class ResourceInstance
    {
        public string Instance;
        public string Resource;
        public int Health;
        public float Time = -1f;
    }
}
